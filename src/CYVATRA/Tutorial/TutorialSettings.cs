/*
 * A state-machine controller asset identified by a serialized, GUID-attributed id string. It
 * exposes its root graph as a TutorialStateMachine and can copy tutorial parameter values into the
 * state machine parameters that have matching names.
 */
using elbeRo;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Graphs;
using elbeRo.Database;
using elbeRo.Attributes;
using elbeRo.StateMachine;
using UnityEngine;
namespace CYVATRA.Tutorial
{
    public class TutorialSettings : StateMachineController, IIdAsset
    {
        public static readonly string InvalidId;

        [SerializeField, Guid, VerifyNotNullOrEmpty] private string id = InvalidId;

        public override string Id { get { return this.id; } }
        public TutorialStateMachine TutorialStateMachine { get { return this.rootGraph as TutorialStateMachine; } }

        /// <summary>
        /// Parameters with no serialized parameter object, or with no state machine parameter of
        /// the same name, are skipped. A null array throws.
        /// </summary>
        public void SynchronizeParameters(TutorialParameter[] parameters)
        {
            for (var i = 0; i < parameters.Length; ++i)
            {
                var serializedParameter = parameters[i].Parameter;

                if(serializedParameter)
                {
                    var stateMachineParameter = GetParameter(serializedParameter.name);

                    if (stateMachineParameter != null)
                        stateMachineParameter.ObjectValue = parameters[i].Value;
                }
            }
        }
    }
}
