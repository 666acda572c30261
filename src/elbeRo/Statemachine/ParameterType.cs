/*
 * Data-contract enum of twelve parameter types; EnumMember makes DataContractSerializer write
 * member names, so renaming a value stops data written under the old name from reading back.
 */
using System.Runtime.Serialization;

namespace elbeRo.Statemachine
{
	[DataContract]
    public enum ParameterType
    {
        [EnumMember]Float,
        [EnumMember]Int,
        [EnumMember]Bool,
        [EnumMember]Trigger,
        [EnumMember]String,
        [EnumMember]Vector2,
        [EnumMember]Vector3,
        [EnumMember]Quaternion,
        [EnumMember]Color,
        [EnumMember]Object,
        [EnumMember]GameObject,
        [EnumMember]Instance
    }
}
