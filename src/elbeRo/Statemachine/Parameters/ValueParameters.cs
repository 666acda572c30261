/*
 * Typed values for actions and conditions. Each Value getter returns the linked
 * SerializedParameter's live value when the wrapper is not constant and a parameter is linked, and
 * its own field otherwise. Setters only write through to a linked parameter. Implicit conversions
 * turn plain values into constants and read wrappers back as plain values.
 */
using System;
using UnityEngine;

namespace elbeRo.StateMachine.Parameters
{
    /// <summary>
    /// Same binding as the other typed parameters: the local value when constant or unbound,
    /// the linked parameter's live value otherwise.
    /// </summary>
    [Serializable]
    public sealed class BoolParameter : AbstractParameter
    {
        [SerializeField]
        private bool value = default;

        /// <summary>
        /// Only the local value is set; constant keeps its initial true from AbstractParameter, so
        /// the new wrapper reads this value.
        /// </summary>
        public BoolParameter(bool value)
        {
            this.value = value;
        }
        public bool Value
        {
            // Example: with constant false and a linked parameter holding true, Value is true
            // whatever value holds; with constant true, Value is the local value even when a
            // parameter is linked.
            get => IsConstant == false && parameter ? parameter.BoolValue : value;
            // There is no else branch, so a write to a constant or unlinked wrapper is dropped and
            // the local value stays as data or the constructor set it.
            set { if (IsConstant == false && parameter) parameter.BoolValue = value; }
        }

        public static implicit operator BoolParameter(bool value)
        {
            return new BoolParameter(value);
        }
        /// <summary>
        /// Reads through Value, so a wrapper stands directly in a condition; the wrapper itself
        /// must not be null here.
        /// </summary>
        public static implicit operator bool(BoolParameter parameter)
        {
            return parameter.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
    [Serializable]
    public sealed class IntParameter : AbstractParameter
    {
        [SerializeField]
        private int value = default;

        public IntParameter(int value)
        {
            this.value = value;
        }
        public int Value
        {
            get => IsConstant == false && parameter ? parameter.IntValue : value;
            set { if (IsConstant == false && parameter) parameter.IntValue = value; }
        }

        /// <summary>
        /// For example, 5 becomes a new constant wrapper whose Value is 5 until data links it.
        /// </summary>
        public static implicit operator IntParameter(int value)
        {
            return new IntParameter(value);
        }
        public static implicit operator int(IntParameter parameter)
        {
            return parameter.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
    [Serializable]
    public sealed class FloatParameter : AbstractParameter
    {
        [SerializeField]
        private float value = default;

        public FloatParameter(float value)
        {
            this.value = value;
        }
        public float Value
        {
            get => IsConstant == false && parameter ? parameter.FloatValue : value;
            set { if (IsConstant == false && parameter) parameter.FloatValue = value; }
        }

        public static implicit operator FloatParameter(float value)
        {
            return new FloatParameter(value);
        }
        public static implicit operator float(FloatParameter parameter)
        {
            return parameter.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
    /// <summary>
    /// Reads and writes the linked parameter's object value, seen as a GameObject.
    /// </summary>
    [Serializable]
    public sealed class GameObjectParameter : AbstractParameter
    {
        [SerializeField]
        private GameObject value = default;

        public GameObject Value
        {
            // The linked parameter holds any UnityEngine.Object, and the as cast gives null when
            // that object is not a GameObject, such as a linked material.
            get => IsConstant == false && parameter ? parameter.ObjectValue as GameObject : value;
            // The GameObject is stored as the parameter's object value, so an ObjectParameter on
            // the same parameter reads it back.
            set { if (IsConstant == false && parameter) parameter.ObjectValue = value; }
        }

        public static implicit operator GameObject(GameObjectParameter parameter)
        {
            return parameter.Value;
        }

        public override string ToString()
        {
            // Uses Unity's object test, so a destroyed GameObject also prints null.
            return Value ? Value.ToString() : "null";
        }
    }
    [Serializable]
    public sealed class ObjectParameter : AbstractParameter
    {
        [SerializeField]
        private UnityEngine.Object value = default;

        public UnityEngine.Object Value
        {
            get => IsConstant == false && parameter ? parameter.ObjectValue : value;
            set { if (IsConstant == false && parameter) parameter.ObjectValue = value; }
        }

        public static implicit operator UnityEngine.Object(ObjectParameter parameter)
        {
            return parameter.Value;
        }

        public override string ToString()
        {
            return Value ? Value.ToString() : "null";
        }
    }
    /// <summary>
    /// Like a trigger, an instance has no constant: any object can't be serialized, so it is only
    /// ever read from and written to the linked parameter.
    /// </summary>
    [Serializable]
    public sealed class InstanceParameter : AbstractParameter
    {
        /// <summary>
        /// Forced to false so Value always goes to the linked parameter; without a link it reads
        /// null and writes are dropped.
        /// </summary>
        public InstanceParameter()
        {
            constant = false;
        }
        public object Value
        {
            get => parameter ? parameter.InstanceValue : null;
            set { if (parameter) parameter.InstanceValue = value; }
        }

        public override string ToString()
        {
            // A plain null test, since the value is any object and not necessarily a Unity object.
            return Value != null ? Value.ToString() : "null";
        }
    }
}
