/*
 * Stores a state machine's progress as plain serializable data: the controller's Id, a hash of the
 * current state's unique name and an array of parameter records. The constructor copies the Id and
 * builds the parameters from the controller. SetState and the typed setters then update that data,
 * and subclasses supply GetController to find the live controller again. Every typed getter and
 * setter converts a name with Animator.StringToHash and then searches the array linearly. So a
 * parameter the record doesn't hold is ignored on set and gives the type's default value on get.
 */
using System;
using System.Runtime.Serialization;

using elbeRo.StateMachine;
using elbeRo.StateMachine.Parameters;
using UnityEngine;

namespace CYVATRA.Tutorial
{
    /// <summary>
    /// Saved progress of a state machine: the hash of its current state's unique name and its
    /// parameter values, keyed by the controller's Id.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class AbstractStateMachineRecord : IStateMachineRecord
    {
        /// <summary>
        /// Each field carries both SerializeField and DataMember, so Unity's serializer and a
        /// DataContract serializer both store it; the matching properties are marked
        /// IgnoreDataMember so the values are not written twice.
        /// </summary>
        [SerializeField, DataMember]
        private string guid;
        [SerializeField, DataMember]
        private int currentStateUniqueHash;
        /// <summary>
        /// Starts as an empty array, not null, so the Array.Find lookups work before any
        /// synchronization and after Reset.
        /// </summary>
        [SerializeField, DataMember]
        private ParameterRecord[] parameters = new ParameterRecord[0];

        protected AbstractStateMachineRecord(IStateMachineController controller)
        {
            this.guid = controller.Id;
            // The array is still empty at this point, so FindParameter matches nothing and every
            // record is built new from the controller's parameters.
            this.SynchronizeParameters(controller);
        }

        [IgnoreDataMember]
        public string Guid { get { return this.guid; } }
        [IgnoreDataMember]
        public int CurrentStateUniqueHash { get { return this.currentStateUniqueHash; } }
        [IgnoreDataMember]
        public ParameterRecord[] Parameters { get { return this.parameters; } }

        public abstract IStateMachineController GetController();

        /// <summary>
        /// The hash matches IStateMachine.FindState(int).
        /// </summary>
        public virtual void SetState(IState state)
        {
            // A null state stores 0, the same value Reset writes.
            this.currentStateUniqueHash = state != null ? Animator.StringToHash(state.UniqueName) : 0;
        }

        /// <summary>
        /// Keeps the saved values of parameters the controller still has, adds the others with
        /// the controller's values and drops records of parameters it no longer has.
        /// </summary>
        public void SynchronizeParameters(IStateMachineController statemachineController)
        {
            // The new array follows the controller's parameter order. Example: saved records A and
            // B and controller parameters B and C give [saved B, new C], and A is dropped.
            var parameterList = statemachineController.GetParameters();
            var result = new ParameterRecord[parameterList.Count];

            for (var i = 0; i < result.Length; ++i)
            {
                // Matching is by name; if two saved records share a name, Array.Find keeps the
                // first.
                result[i] = this.FindParameter(parameterList[i].Name) ?? new ParameterRecord(parameterList[i]);
            }

            // The field is replaced only after the loop, so the lookups inside the loop still read
            // the old records.
            this.parameters = result;
        }

        /// <summary>
        /// The index is not checked here; an index outside the array throws.
        /// </summary>
        public ParameterRecord GetParameterAt(int index) { return this.parameters[index]; }
        public ParameterRecord FindParameter(string name) { return Array.Find(this.parameters, p => p.name == name); }
        /// <summary>
        /// The by-name getters and setters reach this overload after hashing the name, so they find
        /// a record only when its stored hash equals Animator.StringToHash of that name. Both
        /// overloads return null when nothing matches.
        /// </summary>
        public ParameterRecord FindParameter(int hash) { return Array.Find(this.parameters, p => p.hash == hash); }

        /// <summary>
        /// Forgets the state and the saved values, so a restart begins at the defaults.
        /// </summary>
        public void Reset()
        {
            // Afterwards every getter returns defaults until SynchronizeParameters fills the array
            // again.
            this.currentStateUniqueHash = 0;
            this.parameters = new ParameterRecord[0];
        }

        private void Set(int hash, Action<ParameterRecord> set)
        {
            var parameter = this.FindParameter(hash);
            // An unknown hash is skipped silently; no record is added.
            if (parameter != null) set(parameter);
        }

        private T Get<T>(int hash, Func<ParameterRecord, T> get)
        {
            var parameter = this.FindParameter(hash);
            // default(T) is 0, false or null, and for the Unity structs all zeros. For a
            // Quaternion that means (0,0,0,0), not the identity rotation.
            return parameter != null ? get(parameter) : default(T);
        }

        /* -------------------------------------------- SETTER - GETTER -------------------------------------------- */
        public void SetInt(string name, int value) { this.SetInt(Animator.StringToHash(name), value); }
        public void SetInt(int hash, int value) { this.Set(hash, p => p.intValue = value); }
        public int GetInt(string name) { return this.GetInt(Animator.StringToHash(name)); }
        public int GetInt(int hash) { return this.Get(hash, p => p.intValue); }

        public void SetBool(string name, bool value) { this.SetBool(Animator.StringToHash(name), value); }
        public void SetBool(int hash, bool value) { this.Set(hash, p => p.boolValue = value); }
        public bool GetBool(string name) { return this.GetBool(Animator.StringToHash(name)); }
        public bool GetBool(int hash) { return this.Get(hash, p => p.boolValue); }

        public void SetFloat(string name, float value) { this.SetFloat(Animator.StringToHash(name), value); }
        public void SetFloat(int hash, float value) { this.Set(hash, p => p.floatValue = value); }
        public float GetFloat(string name) { return this.GetFloat(Animator.StringToHash(name)); }
        public float GetFloat(int hash) { return this.Get(hash, p => p.floatValue); }

        public void SetString(string name, string value) { this.SetString(Animator.StringToHash(name), value); }
        public void SetString(int hash, string value) { this.Set(hash, p => p.stringValue = value); }
        public string GetString(string name) { return this.GetString(Animator.StringToHash(name)); }
        public string GetString(int hash) { return this.Get(hash, p => p.stringValue); }

        public void SetColor(string name, Color value) { this.SetColor(Animator.StringToHash(name), value); }
        public void SetColor(int hash, Color value) { this.Set(hash, p => p.colorValue = value); }
        public Color GetColor(string name) { return this.GetColor(Animator.StringToHash(name)); }
        public Color GetColor(int hash) { return this.Get(hash, p => (Color)p.colorValue); }

        public void SetVector2(string name, Vector2 value) { this.SetVector2(Animator.StringToHash(name), value); }
        public void SetVector2(int hash, Vector2 value) { this.Set(hash, p => p.vector2Value = value); }
        public Vector2 GetVector2(string name) { return this.GetVector2(Animator.StringToHash(name)); }
        public Vector2 GetVector2(int hash) { return this.Get(hash, p => (Vector2)p.vector2Value); }

        public void SetVector3(string name, Vector3 value) { this.SetVector3(Animator.StringToHash(name), value); }
        public void SetVector3(int hash, Vector3 value) { this.Set(hash, p => p.vector3Value = value); }
        public Vector3 GetVector3(string name) { return this.GetVector3(Animator.StringToHash(name)); }
        public Vector3 GetVector3(int hash) { return this.Get(hash, p => (Vector3)p.vector3Value); }

        public void SetQuaternion(string name, Quaternion value) { this.SetQuaternion(Animator.StringToHash(name), value); }
        public void SetQuaternion(int hash, Quaternion value) { this.Set(hash, p => p.quaternionValue = value); }
        public Quaternion GetQuaternion(string name) { return this.GetQuaternion(Animator.StringToHash(name)); }
        public Quaternion GetQuaternion(int hash) { return this.Get(hash, p => (Quaternion)p.quaternionValue); }

        public void SetObject(string name, UnityEngine.Object value) { this.SetObject(Animator.StringToHash(name), value); }
        public void SetObject(int hash, UnityEngine.Object value) { this.Set(hash, p => p.objectValue = value); }
        public UnityEngine.Object GetObject(string name) { return this.GetObject(Animator.StringToHash(name)); }
        public UnityEngine.Object GetObject(int hash) { return this.Get(hash, p => p.objectValue); }

        public void SetInstance(string name, object value) { this.SetInstance(Animator.StringToHash(name), value); }
        public void SetInstance(int hash, object value) { this.Set(hash, p => p.instanceValue = value); }
        public object GetInstance(string name) { return this.GetInstance(Animator.StringToHash(name)); }
        /// <summary>
        /// Holds any object reference; what it is depends on the caller.
        /// </summary>
        public object GetInstance(int hash) { return this.Get(hash, p => p.instanceValue); }
    }
}
