using System;
using UnityEngine;

namespace elbeRo.StateMachine.Parameters
{
    /// <summary>
    /// A value used by an action or condition: either a constant kept in the field itself, or a
    /// link to one of the controller's SerializedParameters, whose live value is read and written.
    /// </summary>
    [Serializable]
    public abstract class AbstractParameter
    {
        [SerializeField]
        protected SerializedParameter parameter = default;
        /// <summary>
        /// A value built in code (the implicit conversions) is a constant until data links it.
        /// </summary>
        [SerializeField]
        protected bool constant = true;

        public bool IsConstant => constant;
    }
}
