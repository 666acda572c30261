/*
 * A serializable pair of a state machine parameter and an object value, both hidden from the
 * inspector. StartTutorial passes an array of these to SynchronizeParameters on the tutorial
 * settings.
 */
using System;
using UnityEngine;

namespace CYVATRA.Tutorial
{
    using elbeRo.StateMachine.Parameters;

    [Serializable]
    public class TutorialParameter
    {
        [SerializeField, HideInInspector]
        private SerializedParameter parameter;
        [SerializeField, HideInInspector]
        private UnityEngine.Object value;

        public SerializedParameter Parameter { get { return this.parameter; } }
        public UnityEngine.Object Value { get { return this.value; } }
    }
}
