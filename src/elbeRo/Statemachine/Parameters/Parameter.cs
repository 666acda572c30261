/*
 * Holds the data for state machine parameters in several forms. SerializedParameter is the live
 * parameter: it keeps serialized defaults that can only be edited outside play mode, plus runtime
 * values that are filled from those defaults on first read during play. ParameterRecord copies a
 * parameter's identity and current values into a serializable snapshot, and
 * SerializedParameter.InitializeFromRecord writes such a snapshot back into the runtime values.
 * ParameterOverride keeps a parameter's name and a copy of its default values. The typed wrappers
 * either hold a local value or read and write through the inherited parameter link, depending on
 * the inherited constant flag.
 */
using elbeRo.Exceptions;
using elbeRo.Graphs;
using elbeRo.Serialization;
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace elbeRo.StateMachine.Parameters
{
    /// <summary>
    /// Pairs a parameter name with its own copy of that parameter's defaults, one field per value
    /// type, plus an editor-only enabled flag.
    /// </summary>
    [Serializable]
    public class ParameterOverride
    {
        /// <summary>
        /// Set once in the constructor and not changed by FromStateMachineParameter, so the
        /// override stays bound to the name it was created with even if its values are refreshed
        /// from another parameter.
        /// </summary>
        [SerializeField, HideInInspector]
        private string parameterName = default;
        [SerializeField, HideInInspector]
        private bool enabled = default;
        [SerializeField, HideInInspector]
        private int intValue = default;
        [SerializeField, HideInInspector]
        private float floatValue = default;
        [SerializeField, HideInInspector]
        private string stringValue = default;
        [SerializeField, HideInInspector]
        private UnityEngine.Object objectReferenceValue = default;
        [SerializeField, HideInInspector]
        private bool boolValue = default;
        [SerializeField, HideInInspector]
        private Vector3 vector3Value = default;
        [SerializeField, HideInInspector]
        private Vector2 vector2Value = default;
        [SerializeField, HideInInspector]
        private Quaternion quaternionValue = default;
        [SerializeField, HideInInspector]
        private Color colorValue = default;

        /// <summary>
        /// Takes the name first and then copies the defaults, so a new override starts equal to the
        /// parameter's configured defaults, not its runtime values.
        /// </summary>
        public ParameterOverride(IStateMachineParameter parameter)
        {
            parameterName = parameter.Name;
            FromStateMachineParameter(parameter);
        }

        public string ParameterName => parameterName;
        public int IntValue => intValue;
        public float FloatValue => floatValue;
        public string StringValue => stringValue;
        public UnityEngine.Object ObjectReferenceValue => objectReferenceValue;
        public bool BoolValue => boolValue;
        public Vector3 Vector3Value => vector3Value;
        public Vector2 Vector2Value => vector2Value;
        public Quaternion QuaternionValue => quaternionValue;
        public Color ColorValue => colorValue;

        /// <summary>
        /// Reads work at any time, but writes are allowed only outside play mode, so the flag
        /// cannot change while the game runs.
        /// </summary>
        public bool Enabled
        {
            get => enabled;
            set
            {
                if(!Application.isPlaying)
                {
                    enabled = value;
                }
                else
                {
                    throw new EditorOnlyException();
                }
            }
        }

        /// <summary>
        /// Reads the Default* properties, not the runtime ones. For a SerializedParameter this
        /// gives the same result in and out of play mode, and it overwrites every stored value,
        /// including values set earlier through the Set* methods.
        /// </summary>
        public void FromStateMachineParameter(IStateMachineParameter parameter)
        {
            boolValue = parameter.DefaultBoolValue;
            intValue = parameter.DefaultIntValue;
            floatValue = parameter.DefaultFloatValue;
            stringValue = parameter.DefaultStringValue;
            vector2Value = parameter.DefaultVector2Value;
            vector3Value = parameter.DefaultVector3Value;
            quaternionValue = parameter.DefaultQuaternionValue;
            objectReferenceValue = parameter.DefaultObjectValue;
            colorValue = parameter.DefaultColorValue;
        }

        /// <summary>
        /// Unlike Enabled, these setters have no play-mode check, so the stored values can change
        /// at any time.
        /// </summary>
        public void SetBool(bool value)
        {
            boolValue = value;
        }
        public void SetInt(int value)
        {
            intValue = value;
        }
        public void SetFloat(float value)
        {
            floatValue = value;
        }
        public void SetString(string value)
        {
            stringValue = value;
        }
        public void SetVector3(Vector3 value)
        {
            vector3Value = value;
        }
        public void SetVector2(Vector2 value)
        {
            vector2Value = value;
        }
        public void SetQuaternion(Quaternion value)
        {
            quaternionValue = value;
        }
        public void SetColor(Color value)
        {
            colorValue = value;
        }
        public void SetObject(UnityEngine.Object value)
        {
            objectReferenceValue = value;
        }
    }

    /// <summary>
    /// A snapshot of a parameter that can be serialized through both Unity serialization and
    /// DataContract serialization, keeping name, hash, type and the value of every type.
    /// </summary>
    [Serializable, DataContract]
    public class ParameterRecord
    {
        [SerializeField, DataMember]
        public string name = default;
        [SerializeField, DataMember]
        public int hash = default;
        /// <summary>
        /// Bool is only the starting value here, because the constructor always overwrites it from
        /// the source parameter.
        /// </summary>
        [SerializeField, DataMember]
        public ParameterType type = ParameterType.Bool;

        [SerializeField, DataMember]
        public bool boolValue = default;
        [SerializeField, DataMember]
        public int intValue = default;
        [SerializeField, DataMember]
        public float floatValue = default;
        [SerializeField, DataMember]
        public string stringValue = default;
        [SerializeField, DataMember]
        public SerializedVector2 vector2Value = default;
        [SerializeField, DataMember]
        public SerializedVector3 vector3Value = default;
        [SerializeField, DataMember]
        public SerializedQuaternion quaternionValue = default;
        [SerializeField, DataMember]
        public SerializedColor colorValue = default;
        /// <summary>
        /// This field and instanceValue are NonSerialized and have no DataMember, so a record that
        /// has gone through either serializer comes back with both null.
        /// </summary>
        [NonSerialized]
        public UnityEngine.Object objectValue = default;
        [NonSerialized]
        public object instanceValue = default;

        /// <summary>
        /// Reads the parameter's current values. For a SerializedParameter this must run in play
        /// mode, because its InstanceValue getter throws PlayingOnlyException otherwise.
        /// </summary>
        public ParameterRecord(IStateMachineParameter parameter)
        {
            InitializeFromParameter(parameter);
        }
        /// <summary>
        /// Can be called again on an existing record to refresh it in place. It copies the current
        /// values, not the Default* ones, so during play it captures whatever has been set so far.
        /// </summary>
        public void InitializeFromParameter(IStateMachineParameter parameter)
        {
            name = parameter.Name;
            hash = parameter.Hash;
            type = parameter.Type;
            boolValue = parameter.BoolValue;
            intValue = parameter.IntValue;
            floatValue = parameter.FloatValue;
            stringValue = parameter.StringValue;
            // The Vector2, Vector3, Quaternion and Color values are assigned to the Serialized*
            // wrapper types, so those types must provide implicit conversions from the Unity
            // structs.
            vector2Value = parameter.Vector2Value;
            vector3Value = parameter.Vector3Value;
            quaternionValue = parameter.QuaternionValue;
            colorValue = parameter.ColorValue;
            objectValue = parameter.ObjectValue;
            instanceValue = parameter.InstanceValue;
        }
    }
    /// <summary>
    /// Quaternion-valued parameter field that either holds its own quaternion or reads and writes
    /// through the inherited parameter.
    /// </summary>
    [Serializable]
    public sealed class QuaternionParameter : AbstractParameter
    {
        /// <summary>
        /// Starts as identity, so a default-constructed instance that Unity deserializes without
        /// data does not hold the invalid all-zero quaternion. The constructor overwrites it.
        /// </summary>
        [SerializeField]
        private Quaternion value = Quaternion.identity;

        public QuaternionParameter(Quaternion value)
        {
            this.value = value;
        }
        /// <summary>
        /// Reads the linked parameter only when IsConstant is false and parameter converts to true.
        /// Otherwise it returns the local value. The setter never changes the local value, so a
        /// write to a constant or unlinked instance is dropped without an error.
        /// </summary>
        public Quaternion Value
        {
            get => IsConstant == false && parameter ? parameter.QuaternionValue : value;
            set { if(IsConstant == false && parameter) parameter.QuaternionValue = value; }
        }

        /// <summary>
        /// Allows a plain Quaternion to be assigned where a QuaternionParameter is expected, by
        /// wrapping it in a new instance that holds the value locally.
        /// </summary>
        public static implicit operator QuaternionParameter(Quaternion value)
        {
            return new QuaternionParameter(value);
        }
        public static implicit operator Quaternion(QuaternionParameter boolParameter)
        {
            return boolParameter.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    /// <summary>
    /// The parameter asset itself. Defaults are serialized and can only be edited outside play
    /// mode. Runtime values live in unserialized fields and appear on first read during play.
    /// </summary>
    public sealed class SerializedParameter : AbstractGraphObject, IStateMachineParameter
    {
        /// <summary>
        /// Computed from the name with Animator.StringToHash when the name is set, or in OnEnable
        /// when it is still 0.
        /// </summary>
        [SerializeField]
        private int hash = default;
        [SerializeField]
        private bool defaultBoolValue = default;
        [SerializeField]
        private int defaultIntValue = default;
        [SerializeField]
        private float defaultFloatValue = default;
        [SerializeField]
        private UnityEngine.Object defaultObjectValue = default;
        /// <summary>
        /// Public and serialized, and returned through the Controller override. The default setters
        /// pass it to StateMachineController.OnInvalidateController.
        /// </summary>
        [SerializeField]
        public StateMachineController controller = default;
        [SerializeField]
        private bool hidden = default;

        /// <summary>
        /// These runtime fields have no SerializeField and are nullable, so they begin each session
        /// empty. A null value means no value has been read or set yet in this play session.
        /// </summary>
        private bool? boolValue = default;
        private int? intValue = default;
        private float? floatValue = default;
        private string stringValue = default;
        private Vector2? vector2Value = default;
        private Vector3? vector3Value = default;
        private Quaternion? quaternionValue = default;
        private Color? colorValue = default;
        private UnityEngine.Object objectValue = default;
        private object instanceValue = default;

        /// <summary>
        /// Initialized to non-default values: an empty string, the zero vectors, identity and
        /// black. A newly created parameter therefore has a usable string and a valid rotation.
        /// </summary>
        [SerializeField]
        private string defaultStringValue = string.Empty;
        [SerializeField]
        private Vector2 defaultVector2Value = Vector2.zero;
        [SerializeField]
        private Vector3 defaultVector3Value = Vector3.zero;
        [SerializeField]
        private Quaternion defaultQuaternionValue = Quaternion.identity;
        [SerializeField]
        private Color defaultColorValue = Color.black;
        [SerializeField]
        private ParameterType type = ParameterType.Bool;

        /// <summary>
        /// Get and set use the inherited name member. Setting it also recomputes the hash, so after
        /// a rename Hash matches Animator.StringToHash of the new name.
        /// </summary>
        public string Name
        {
            get => name;
            set
            {
                // Requires both editor and non-play mode. The Default* setters check only for
                // non-play mode.
                if(Application.isEditor && !Application.isPlaying)
                {
                    name = value;
                    hash = Animator.StringToHash(name);
                    return;
                }

                throw new EditorOnlyException();
            }
        }

        /// <summary>
        /// Can be set separately from Name, which lets the hash differ from the name's hash until
        /// the name is set again.
        /// </summary>
        public int Hash
        {
            get => hash;
            set
            {
                if(Application.isEditor && !Application.isPlaying)
                {
                    hash = value;
                    return;
                }

                throw new EditorOnlyException();
            }
        }

        /// <summary>
        /// During play the value is cached on first read: for example, with DefaultBoolValue true
        /// and no earlier set, the first read stores true and returns it, and later reads return
        /// that stored value. Outside play mode the default is always returned and setting throws.
        /// </summary>
        public bool BoolValue
        {
            get
            {
                if(Application.isPlaying)
                {
                    // Filled lazily, so a default changed before play starts is still picked up
                    // when the value is first read.
                    if(boolValue.HasValue == false)
                    {
                        boolValue = DefaultBoolValue;
                    }
                    return boolValue.Value;
                }
                else
                {
                    return DefaultBoolValue;
                }
            }
            set
            {
                if(Application.isPlaying)
                {
                    boolValue = value;
                }
                else
                {
                    // Runtime values cannot be written in edit mode. Edit the Default* properties
                    // instead.
                    throw new PlayingOnlyException();
                }
            }
        }

        public int IntValue
        {
            get
            {
                if(Application.isPlaying)
                {
                    if (intValue.HasValue == false)
                    {
                        intValue = DefaultIntValue;
                    }
                    return intValue.Value;
                }
                else
                {
                    return DefaultIntValue;
                }
            }
            set
            {
                if (Application.isPlaying)
                {
                    intValue = value;
                }
                else
                {
                    throw new PlayingOnlyException();
                }
            }
        }

        public float FloatValue
        {
            get
            {
                if (Application.isPlaying)
                {
                    if (floatValue.HasValue == false)
                    {
                        floatValue = DefaultFloatValue;
                    }
                    return floatValue.Value;
                }
                else
                {
                    return DefaultFloatValue;
                }
            }
            set
            {
                if (Application.isPlaying)
                {
                    floatValue = value;
                }
                else
                {
                    throw new PlayingOnlyException();
                }
            }
        }

        /// <summary>
        /// Uses null instead of HasValue as the "not yet set" marker. Setting null during play
        /// therefore makes the next read fall back to DefaultStringValue and store it.
        /// </summary>
        public string StringValue
        {
            get
            {
                if (Application.isPlaying)
                {
                    if (stringValue == default)
                    {
                        stringValue = DefaultStringValue;
                    }
                    return stringValue;
                }
                else
                {
                    return DefaultStringValue;
                }
            }
            set
            {
                if (Application.isPlaying)
                {
                    stringValue = value;
                }
                else
                {
                    throw new PlayingOnlyException();
                }
            }
        }

        public Vector2 Vector2Value
        {
            get
            {
                if (Application.isPlaying)
                {
                    if (vector2Value.HasValue == false)
                    {
                        vector2Value = DefaultVector2Value;
                    }
                    return vector2Value.Value;
                }
                else
                {
                    return DefaultVector2Value;
                }
            }
            set
            {
                if (Application.isPlaying)
                {
                    vector2Value = value;
                }
                else
                {
                    throw new PlayingOnlyException();
                }
            }
        }

        public Vector3 Vector3Value
        {
            get
            {
                if (Application.isPlaying)
                {
                    if (vector3Value.HasValue == false)
                    {
                        vector3Value = DefaultVector3Value;
                    }
                    return vector3Value.Value;
                }
                else
                {
                    return DefaultVector3Value;
                }
            }
            set
            {
                if (Application.isPlaying)
                {
                    vector3Value = value;
                }
                else
                {
                    throw new PlayingOnlyException();
                }
            }
        }

        public Quaternion QuaternionValue
        {
            get
            {
                if (Application.isPlaying)
                {
                    if (quaternionValue.HasValue == false)
                    {
                        quaternionValue = DefaultQuaternionValue;
                    }
                    return quaternionValue.Value;
                }
                else
                {
                    return DefaultQuaternionValue;
                }
            }
            set
            {
                if (Application.isPlaying)
                {
                    quaternionValue = value;
                }
                else
                {
                    throw new PlayingOnlyException();
                }
            }
        }

        public Color ColorValue
        {
            get
            {
                if (Application.isPlaying)
                {
                    if (colorValue.HasValue == false)
                    {
                        colorValue = DefaultColorValue;
                    }
                    return colorValue.Value;
                }
                else
                {
                    return DefaultColorValue;
                }
            }
            set
            {
                if (Application.isPlaying)
                {
                    colorValue = value;
                }
                else
                {
                    throw new PlayingOnlyException();
                }
            }
        }

        public UnityEngine.Object ObjectValue
        {
            get
            {
                if (Application.isPlaying)
                {
                    // Uses UnityEngine.Object's bool conversion, so both a null reference and a
                    // destroyed object count as unset and are replaced with DefaultObjectValue.
                    if (objectValue == false)
                    {
                        objectValue = DefaultObjectValue;
                    }
                    return objectValue;
                }
                else
                {
                    return DefaultObjectValue;
                }
            }
            set
            {
                if (Application.isPlaying)
                {
                    objectValue = value;
                }
                else
                {
                    throw new PlayingOnlyException();
                }
            }
        }

        /// <summary>
        /// Has no serialized default and is readable only in play mode. A read before any set
        /// returns null.
        /// </summary>
        public object InstanceValue
        {
            get
            {
                if (Application.isPlaying)
                {
                    return instanceValue;
                }
                else
                {
                    throw new PlayingOnlyException();
                }
            }
            set
            {
                if (Application.isPlaying)
                {
                    instanceValue = value;
                }
                else
                {
                    throw new PlayingOnlyException();
                }
            }
        }

        public bool Hidden => hidden;
        public override IGraphController Controller => controller;

        /// <summary>
        /// Writes follow the same editor-and-not-playing rule as Name and Hash. ToString switches
        /// on this value to choose which runtime value to format.
        /// </summary>
        public ParameterType Type
        {
            get => type;
            set
            {
                if(Application.isEditor && !Application.isPlaying)
                {
                    type = value;
                }
                else
                {
                    throw new EditorOnlyException();
                }
            }
        }

        /// <summary>
        /// Each Default* setter has the same form: it rejects writes during play, stores the value,
        /// then passes the controller to StateMachineController.OnInvalidateController.
        /// </summary>
        public Vector2 DefaultVector2Value
        {
            get => defaultVector2Value;
            set
            {
                if (Application.isPlaying == false)
                {
                    defaultVector2Value = value;
                    // Controller is typed as IGraphController, so the as-cast hands
                    // OnInvalidateController null when the controller field is unset.
                    StateMachineController.OnInvalidateController(Controller as StateMachineController);
                }
                else
                {
                    throw new EditorOnlyException();
                }
            }
        }
        public Vector3 DefaultVector3Value
        {
            get => defaultVector3Value;
            set
            {
                if (Application.isPlaying == false)
                {
                    defaultVector3Value = value;
                    StateMachineController.OnInvalidateController(Controller as StateMachineController);
                }
                else
                {
                    throw new EditorOnlyException();
                }
            }
        }
        public Quaternion DefaultQuaternionValue
        {
            get => defaultQuaternionValue;
            set
            {
                if (Application.isPlaying == false)
                {
                    defaultQuaternionValue = value;
                    StateMachineController.OnInvalidateController(Controller as StateMachineController);
                }
                else
                {
                    throw new EditorOnlyException();
                }
            }
        }
        public Color DefaultColorValue
        {
            get => defaultColorValue;
            set
            {
                if (Application.isPlaying == false)
                {
                    defaultColorValue = value;
                    StateMachineController.OnInvalidateController(Controller as StateMachineController);
                }
                else
                {
                    throw new EditorOnlyException();
                }
            }
        }
        public UnityEngine.Object DefaultObjectValue
        {
            get => defaultObjectValue;
            set
            {
                if (Application.isPlaying == false)
                {
                    defaultObjectValue = value;
                    StateMachineController.OnInvalidateController(Controller as StateMachineController);
                }
                else
                {
                    throw new EditorOnlyException();
                }
            }
        }
        public bool DefaultBoolValue
        {
            get => defaultBoolValue;
            set
            {
                if (Application.isPlaying == false)
                {
                    defaultBoolValue = value;
                    StateMachineController.OnInvalidateController(Controller as StateMachineController);
                }
                else
                {
                    throw new EditorOnlyException();
                }
            }
        }
        public int DefaultIntValue
        {
            get => defaultIntValue;
            set
            {
                if (Application.isPlaying == false)
                {
                    defaultIntValue = value;
                    StateMachineController.OnInvalidateController(Controller as StateMachineController);
                }
                else
                {
                    throw new EditorOnlyException();
                }
            }
        }
        public float DefaultFloatValue
        {
            get => defaultFloatValue;
            set
            {
                if (Application.isPlaying == false)
                {
                    defaultFloatValue = value;
                    StateMachineController.OnInvalidateController(Controller as StateMachineController);
                }
                else
                {
                    throw new EditorOnlyException();
                }
            }
        }
        public string DefaultStringValue
        {
            get => defaultStringValue;
            set
            {
                if (Application.isPlaying == false)
                {
                    defaultStringValue = value;
                    StateMachineController.OnInvalidateController(Controller as StateMachineController);
                }
                else
                {
                    throw new EditorOnlyException();
                }
            }
        }

        /// <summary>
        /// Runs the base enable logic, then hides the asset from the hierarchy and makes sure a
        /// hash exists for assets whose hash was never stored.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            hideFlags = HideFlags.HideInHierarchy;

            // Zero is treated as "not computed". A name whose StringToHash result is 0 is
            // therefore recomputed on each enable, which gives the same result.
            if(hash == 0)
            {
                hash = Animator.StringToHash(name);
            }
        }

        /// <summary>
        /// Writes a record's values straight into the runtime fields with no play-mode check.
        /// Afterwards every nullable value has a value, so the getters return the record's values
        /// rather than the defaults.
        /// </summary>
        public void InitializeFromRecord(ParameterRecord parameter)
        {
            boolValue = parameter.boolValue;
            intValue = parameter.intValue;
            floatValue = parameter.floatValue;
            stringValue = parameter.stringValue;
            // The Serialized* types must also convert to the Unity structs, which are then lifted
            // into the nullable fields.
            vector2Value = parameter.vector2Value;
            vector3Value = parameter.vector3Value;
            quaternionValue = parameter.quaternionValue;
            colorValue = parameter.colorValue;
            // Because the record's object and instance values are not serialized, a restored
            // record has null there. The ?? keeps the parameter's current references instead of
            // clearing them.
            objectValue = parameter.objectValue ?? objectValue;
            instanceValue = parameter.instanceValue ?? instanceValue;
        }

        /// <summary>
        /// Formats the runtime value that matches Type. In edit mode most cases show the default
        /// instead, and Instance throws PlayingOnlyException. Types not listed fall back to the
        /// base ToString.
        /// </summary>
        public override string ToString()
        {
            switch(Type)
            {
                case ParameterType.Bool: return BoolValue.ToString();
                case ParameterType.Int: return IntValue.ToString();
                case ParameterType.Float: return FloatValue.ToString();
                case ParameterType.String: return StringValue.ToString();
                case ParameterType.Vector2: return Vector2Value.ToString();
                case ParameterType.Vector3: return Vector3Value.ToString();
                case ParameterType.Quaternion: return QuaternionValue.ToString();
                case ParameterType.Object: return ObjectValue.ToString();
                case ParameterType.GameObject: return ObjectValue.ToString();
                case ParameterType.Instance: return InstanceValue.ToString();
                case ParameterType.Color: return ColorValue.ToString();
                // A trigger has no separate storage and is read as its bool value.
                case ParameterType.Trigger: return BoolValue.ToString();
                default: return base.ToString();
            }
        }
    }
    /// <summary>
    /// String-valued parameter field that either holds its own string or goes through the inherited
    /// parameter link.
    /// </summary>
    [Serializable]
    public sealed class StringParameter : AbstractParameter
    {
        [SerializeField]
        private string value = default;

        /// <summary>
        /// The constructor is private, so outside this class an instance can only be made through
        /// the implicit conversion from string.
        /// </summary>
        private StringParameter(string value)
        {
            this.value = value;
        }
        public string Value
        {
            get => IsConstant == false && parameter ? parameter.StringValue : value;
            // As with the other wrappers, a write to a constant or unlinked instance is dropped
            // and the local string does not change.
            set { if (IsConstant == false && parameter) parameter.StringValue = value; }
        }

        public static implicit operator StringParameter(string value)
        {
            return new StringParameter(value);
        }
        public static implicit operator string(StringParameter parameter)
        {
            return parameter.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
    /// <summary>
    /// Bool field with no local value: it always goes through the inherited parameter, stored as
    /// the parameter's BoolValue.
    /// </summary>
    [Serializable]
    public sealed class TriggerParameter : AbstractParameter
    {
        public TriggerParameter()
        {
            // Clears the inherited constant flag, although Value does not check IsConstant anyway.
            constant = false;
        }
        public bool Value
        {
            // Returns false when no parameter is linked. It converts only to bool, with no
            // conversion from bool, so it cannot be built from a literal the way the other
            // wrappers can.
            get => parameter && parameter.BoolValue;
            set { if (parameter) parameter.BoolValue = value; }
        }

        public static implicit operator bool(TriggerParameter parameter)
        {
            return parameter.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
    /// <summary>
    /// Vector2-valued parameter field using the same local-or-linked rule as QuaternionParameter,
    /// with a public constructor and conversions in both directions.
    /// </summary>
    [Serializable]
    public sealed class Vector2Parameter : AbstractParameter
    {
        [SerializeField]
        private Vector2 value = default;

        public Vector2Parameter(Vector2 value)
        {
            this.value = value;
        }
        public Vector2 Value
        {
            get => IsConstant == false && parameter ? parameter.Vector2Value : value;
            set { if (IsConstant == false && parameter) parameter.Vector2Value = value; }
        }

        public static implicit operator Vector2Parameter(Vector2 value)
        {
            return new Vector2Parameter(value);
        }
        public static implicit operator Vector2(Vector2Parameter boolParameter)
        {
            return boolParameter.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
    /// <summary>
    /// Vector3-valued parameter field using the same local-or-linked rule. Writes reach only the
    /// linked parameter's runtime Vector3Value, never the local field.
    /// </summary>
    [Serializable]
    public sealed class Vector3Parameter : AbstractParameter
    {
        [SerializeField]
        private Vector3 value = default;

        public Vector3Parameter(Vector3 value)
        {
            this.value = value;
        }
        public Vector3 Value
        {
            get => IsConstant == false && parameter ? parameter.Vector3Value : value;
            set { if (IsConstant == false && parameter) parameter.Vector3Value = value; }
        }

        public static implicit operator Vector3Parameter(Vector3 value)
        {
            return new Vector3Parameter(value);
        }
        public static implicit operator Vector3(Vector3Parameter boolParameter)
        {
            return boolParameter.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
