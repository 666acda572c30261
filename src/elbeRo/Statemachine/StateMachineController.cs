/*
 * Holds a state machine asset's root graph and parameters, links them, and makes independent
 * copies for runtimes. Linking runs on enable and after cloning: the root graph links its whole
 * tree to this controller, and each parameter gets this controller as owner. Instantiate
 * deep-copies every graph object reachable through serialized fields, using one reference-keyed
 * map so that shared and cyclic references land on the same copy. Parameter access by name or id
 * hashes the name and goes through a lazily built hash map, which Link and OnInvalidateController
 * discard. Index and name queries scan the parameter list instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

using elbeRo.StateMachine.Parameters;

using INode = elbeRo.Graphs.INode;

namespace elbeRo.StateMachine
{
	/// <summary>
	/// The asset of a state machine: its root graph and its parameters. A runtime works on its
	/// own instance (see Instantiate), so the asset's live values stay untouched.
	/// </summary>
	public class StateMachineController : ScriptableObject, IStateMachineController
	{
		[SerializeField]
		protected SerializedStateMachine rootGraph;
		[SerializeField]
		protected List<SerializedParameter> parameters = new List<SerializedParameter>();

		/// <summary>
		/// Built on the first Find and reused afterwards. Null means it must be rebuilt, so
		/// anything that renames parameters or changes the list must clear it.
		/// </summary>
		[NonSerialized]
		private Dictionary<int, SerializedParameter> parametersByHash;

		public virtual string Id { get { return name; } }
		public string Name { get { return name; } }
		public Graphs.IGraph Graph { get { return rootGraph; } }
		public IStateMachine StateMachine { get { return rootGraph; } }
		public IStateMachineRuntime Runtime { get; set; }
		public int ParameterCount { get { return parameters.Count; } }

		/// <summary>
		/// Drops the parameter lookup after a parameter's default or name changed (editor only).
		/// </summary>
		public static void OnInvalidateController(StateMachineController controller)
		{
			if (controller)
			{
				// Find rebuilds the map on its next call.
				controller.parametersByHash = null;
			}
		}

		/// <summary>
		/// The loader wakes an asset after its graph is loaded, so the asset is linked as well.
		/// </summary>
		protected virtual void OnEnable()
		{
			// Runs on every enable, so Link must stay repeatable; it only reassigns fields.
			Link();
		}

		/// <summary>
		/// Links the graph's objects to their parents and the parameters to this controller.
		/// </summary>
		private void Link()
		{
			if (rootGraph) rootGraph.Link(this);
			foreach (var parameter in parameters)
			{
				if (parameter) parameter.controller = this;
			}
			// Names may have changed since the map was built.
			parametersByHash = null;
		}

		/// <summary>
		/// Deep-clones the controller with its graph and parameters: every graph object reachable
		/// from it is copied, and references among them point at the copies. Other objects (other
		/// controllers, prefabs, scene objects) stay shared.
		/// </summary>
		public Graphs.IGraphController Instantiate(HideFlags hideFlags = HideFlags.HideAndDontSave)
		{
			// Keyed by reference, so objects equal by Equals still get their own copies, and an
			// object reached twice maps to one copy.
			var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var clone = (StateMachineController)CloneAsset(this, copies);
			foreach (var copy in copies.Values)
			{
				// This includes the clone itself, which CloneAsset registered too. The default
				// flags keep the copies out of the hierarchy and unsaved.
				if (copy is ScriptableObject) (copy as ScriptableObject).hideFlags = hideFlags;
			}
			// CreateInstance wakes each copy while its fields are still empty, so its OnEnable
			// links nothing. Linking here runs once the whole copy is filled.
			clone.Link();
			return clone;
		}


		private static object CloneAsset(ScriptableObject asset, Dictionary<object, object> copies)
		{
			var clone = CreateInstance(asset.GetType());
			clone.name = asset.name;
			// Registered before the fields are copied: a node's parent field leads back to its
			// machine, whose node list leads to the node, and the lookup ends that cycle at this
			// copy.
			copies[asset] = clone;
			// Walks from the most derived type up to, but not into, ScriptableObject. Unity's own
			// object state is not copied, which is why the name is set above.
			for (var type = asset.GetType(); type != typeof(ScriptableObject); type = type.BaseType)
			{
				CopyFields(type, asset, clone, copies);
			}
			return clone;
		}

		/// <summary>
		/// Copies the fields Unity serializes (public or [SerializeField], not [NonSerialized]).
		/// </summary>
		private static void CopyFields(Type type, object source, object target, Dictionary<object, object> copies)
		{
			// DeclaredOnly, together with the walk over base types, reads each private field once,
			// at the level that declares it.
			foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Readonly fields are skipped too, so they keep whatever the new instance holds:
				// initializers for a CreateInstance copy, defaults for an uninitialized one.
				if (field.IsNotSerialized || field.IsInitOnly || (field.IsPublic == false && field.IsDefined(typeof(SerializeField), true) == false))
				{
					continue;
				}
				field.SetValue(target, CloneValue(field.GetValue(source), copies));
			}
		}

		private static object CloneValue(object value, Dictionary<object, object> copies)
		{
			// A value type comes back as its boxed copy, so a struct is copied whole and any
			// reference inside it stays shared.
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}

			object copy;
			// Returning a known copy keeps references among graph objects pointing at copies and
			// ends recursion on cycles.
			if (copies.TryGetValue(value, out copy))
			{
				return copy;
			}

			if (value is UnityEngine.Object)
			{
				// Only live graph objects are cloned. Other Unity objects, and missing or
				// destroyed ones that Unity's bool test rejects, are returned as they are.
				return value is Graphs.AbstractGraphObject && (value as UnityEngine.Object) ? CloneAsset(value as ScriptableObject, copies) : value;
			}

			var type = value.GetType();
			if (value is IList)
			{
				var list = value as IList;
				// An array gets the same element type and length and is filled by index; a list is
				// made with its parameterless constructor and filled by Add. Either is registered
				// before its elements, so a reference back to it resolves.
				var result = type.IsArray ? Array.CreateInstance(type.GetElementType(), list.Count) : (IList)Activator.CreateInstance(type);
				copies[value] = result;
				for (int i = 0; i < list.Count; i++)
				{
					if (type.IsArray) result[i] = CloneValue(list[i], copies);
					else result.Add(CloneValue(list[i], copies));
				}
				return result;
			}

			// A plain serializable class, such as a typed parameter of an action.
			var instance = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			// Registered first, as above. The instance was created without running a constructor
			// or field initializers, so any field CopyFields skips stays null or zero.
			copies[value] = instance;
			// Unlike CloneAsset, this walks up to object, copying every level of the class.
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				CopyFields(t, value, instance, copies);
			}
			return instance;
		}

		public void FindAllNodes(IList<INode> result, Predicate<INode> predicate)
		{
			// Nothing is added when there is no root graph. Result is appended to, in pre-order.
			if (rootGraph)
			{
				foreach (var node in rootGraph.NodesRecursive)
				{
					if (predicate(node)) result.Add(node);
				}
			}
		}

		/* -------------------------------------------- PARAMETERS -------------------------------------------- */
		private SerializedParameter Find(int hash)
		{
			if (parametersByHash == null)
			{
				parametersByHash = new Dictionary<int, SerializedParameter>();
				foreach (var parameter in parameters)
				{
					// When two parameters' names share a hash, the later one in the list is kept,
					// while FindParameter returns the earlier.
					if (parameter) parametersByHash[Animator.StringToHash(parameter.name)] = parameter;
				}
			}

			SerializedParameter result;
			if (parametersByHash.TryGetValue(hash, out result))
			{
				return result;
			}

			// Logs on every miss, and the caller then gets null.
			Debug.LogWarning("State machine " + name + " has no parameter with hash " + hash);
			return null;
		}

		private void Set(int hash, Action<SerializedParameter> set)
		{
			var parameter = Find(hash);
			// A missing parameter makes the setter a no-op after the warning. No check is made
			// that the parameter's type matches the setter.
			if (parameter) set(parameter);
		}

		private T Get<T>(int hash, Func<SerializedParameter, T> get)
		{
			var parameter = Find(hash);
			// A missing parameter gives default(T): false, 0, null or zero vectors; Quaternion and
			// Color get all four components zero, not identity or white.
			return parameter ? get(parameter) : default(T);
		}

		public IStateMachineParameter GetParameter(string name)
		{
			var index = FindParameter(name);
			// Scans the list rather than the hash map, and logs nothing when the name is missing.
			return index >= 0 ? parameters[index] : null;
		}

		/// <summary>
		/// Throws for an index out of range; ValidateParameterIndex checks first.
		/// </summary>
		public IStateMachineParameter GetParameterAt(int index) { return parameters[index]; }
		public IStateMachineParameter GetSerializedParameter(int index) { return parameters[index]; }
		public bool ValidateParameterIndex(int index) { return index >= 0 && index < parameters.Count; }
		public bool HasParameter(string parameterName) { return FindParameter(parameterName) >= 0; }
		public bool HasParameter(int id) { return FindParameter(id) >= 0; }
		public int FindParameter(string parameterName) { return parameters.FindIndex(p => p && p.name == parameterName); }
		/// <summary>
		/// Hashes every parameter name on each call; -1 when none matches.
		/// </summary>
		public int FindParameter(int id) { return parameters.FindIndex(p => p && Animator.StringToHash(p.name) == id); }

		public List<IStateMachineParameter> GetParameters(ParameterType type) { return FindParameters(p => p.Type == type); }
		public List<IStateMachineParameter> GetParameters() { return FindParameters(p => true); }

		public List<IStateMachineParameter> FindParameters(Predicate<IStateMachineParameter> predicate)
		{
			var result = new List<IStateMachineParameter>();
			foreach (var parameter in parameters)
			{
				// Missing entries are skipped before the predicate sees them.
				if (parameter && predicate(parameter)) result.Add(parameter);
			}
			return result;
		}

		/// <summary>
		/// Records are matched by hash; records of parameters this controller lacks are skipped.
		/// </summary>
		public void InitializeParameters(ParameterRecord[] records)
		{
			foreach (var record in records)
			{
				// Linear lookup by hash for each record; the first parameter with that hash
				// receives it.
				var index = FindParameter(record.hash);
				if (index >= 0) parameters[index].InitializeFromRecord(record);
			}
		}

		/* -------------------------------------------- SETTER - GETTER -------------------------------------------- */
		public void SetBool(string name, bool value) { SetBool(Animator.StringToHash(name), value); }
		/// <summary>
		/// Name overloads hash the name and go through the same hash map: SetBool("Run", true)
		/// hashes "Run", Find returns that parameter, and its BoolValue becomes true.
		/// </summary>
		public void SetBool(int id, bool value) { Set(id, p => p.BoolValue = value); }
		public bool GetBool(string name) { return GetBool(Animator.StringToHash(name)); }
		public bool GetBool(int id) { return Get(id, p => p.BoolValue); }

		public void SetFloat(string name, float value) { SetFloat(Animator.StringToHash(name), value); }
		public void SetFloat(int id, float value) { Set(id, p => p.FloatValue = value); }
		public float GetFloat(string name) { return GetFloat(Animator.StringToHash(name)); }
		public float GetFloat(int id) { return Get(id, p => p.FloatValue); }

		public void SetInt(string name, int value) { SetInt(Animator.StringToHash(name), value); }
		public void SetInt(int id, int value) { Set(id, p => p.IntValue = value); }
		public int GetInt(string name) { return GetInt(Animator.StringToHash(name)); }
		public int GetInt(int id) { return Get(id, p => p.IntValue); }

		/// <summary>
		/// A trigger stays set until a transition whose condition reads it is taken.
		/// </summary>
		public void SetTrigger(string name) { SetTrigger(Animator.StringToHash(name)); }
		/// <summary>
		/// This is the same write as SetBool(id, true), and it does not check that the parameter is
		/// a trigger.
		/// </summary>
		public void SetTrigger(int id) { Set(id, p => p.BoolValue = true); }

		public void SetString(string name, string value) { SetString(Animator.StringToHash(name), value); }
		public void SetString(int id, string value) { Set(id, p => p.StringValue = value); }
		public string GetString(string name) { return GetString(Animator.StringToHash(name)); }
		public string GetString(int id) { return Get(id, p => p.StringValue); }

		public void SetVector2(string name, Vector2 value) { SetVector2(Animator.StringToHash(name), value); }
		public void SetVector2(int id, Vector2 value) { Set(id, p => p.Vector2Value = value); }
		public Vector2 GetVector2(string name) { return GetVector2(Animator.StringToHash(name)); }
		public Vector2 GetVector2(int id) { return Get(id, p => p.Vector2Value); }

		public void SetVector3(string name, Vector3 value) { SetVector3(Animator.StringToHash(name), value); }
		public void SetVector3(int id, Vector3 value) { Set(id, p => p.Vector3Value = value); }
		public Vector3 GetVector3(string name) { return GetVector3(Animator.StringToHash(name)); }
		public Vector3 GetVector3(int id) { return Get(id, p => p.Vector3Value); }

		public void SetQuaternion(string name, Quaternion value) { SetQuaternion(Animator.StringToHash(name), value); }
		public void SetQuaternion(int id, Quaternion value) { Set(id, p => p.QuaternionValue = value); }
		public Quaternion GetQuaternion(string name) { return GetQuaternion(Animator.StringToHash(name)); }
		public Quaternion GetQuaternion(int id) { return Get(id, p => p.QuaternionValue); }

		public void SetColor(string name, Color value) { SetColor(Animator.StringToHash(name), value); }
		public void SetColor(int id, Color value) { Set(id, p => p.ColorValue = value); }
		public Color GetColor(string name) { return GetColor(Animator.StringToHash(name)); }
		public Color GetColor(int id) { return Get(id, p => p.ColorValue); }

		public void SetObject(string name, UnityEngine.Object value) { SetObject(Animator.StringToHash(name), value); }
		public void SetObject(int id, UnityEngine.Object value) { Set(id, p => p.ObjectValue = value); }
		public UnityEngine.Object GetObject(string name) { return GetObject(Animator.StringToHash(name)); }
		public UnityEngine.Object GetObject(int id) { return Get(id, p => p.ObjectValue); }

		public void SetInstance(string name, object value) { SetInstance(Animator.StringToHash(name), value); }
		public void SetInstance(int id, object value) { Set(id, p => p.InstanceValue = value); }
		public object GetInstance(string name) { return GetInstance(Animator.StringToHash(name)); }
		public object GetInstance(int id) { return Get(id, p => p.InstanceValue); }
	}
}
