/*
 * Persistent progress record for one tutorial. The settings are stored through a serialized asset
 * reference. The live runtime is kept out of both Unity and data-contract serialization, so after
 * loading it stays null until assigned. Only states that are TutorialState with Saved set are
 * passed to the base record, which makes those the only steps that get recorded.
 */
using elbeRo.Database;
using elbeRo.StateMachine;
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace CYVATRA.Tutorial
{
    [Serializable]
    [DataContract]
    public sealed class TutorialRecord : AbstractStateMachineRecord
    {
        [SerializeField, DataMember]
        private AssetRef<TutorialSettings> tutorialSettings;
        
        [NonSerialized, IgnoreDataMember]
    	private TutorialRuntime runtime;

        public TutorialRecord(TutorialSettings tutorial) : base(tutorial)
        {
            this.tutorialSettings = tutorial;
        }

        [IgnoreDataMember]
        public TutorialSettings TutorialSettings { get { return this.tutorialSettings; } }
        
        [IgnoreDataMember]
        public TutorialRuntime Runtime { get { return this.runtime; } set { this.runtime = value; } }

        public TutorialSettings GetRuntimeTutorial()
        {
            // With no runtime attached, null is returned instead of the serialized settings.
            if (this.runtime)
            {
                return this.runtime.TutorialStateMachine.Controller as TutorialSettings;
            }

            return null;
        }

        public override void SetState(IState state)
        {
            // Any other state, including start, finish, cancel and unsaved steps, is ignored and
            // leaves the recorded state unchanged.
            if (state is CYVATRA.Tutorial.States.TutorialState && ((CYVATRA.Tutorial.States.TutorialState)state).Saved)
            {
                base.SetState(state);
            }
        }

        public override IStateMachineController GetController()
        {
            // The controller is taken from the live runtime, not from the serialized reference, so
            // it is null until a runtime is set.
            return this.runtime != null ? this.runtime.TutorialSettings : null;
        }
    }
}
