/*
 * A graph controller that owns a state machine, the runtime driving it and a set of typed
 * parameters. Parameters are loaded from serialized ParameterRecord entries and then read and
 * written by name or by int id. Each parameter kind has matching Set and Get methods, with one
 * overload by name and one by id. HasParameter and FindParameter look a parameter up in either
 * form, and ValidateParameterIndex checks an index before GetParameterAt uses it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using elbeRo.StateMachine.Parameters;
using elbeRo.Database;

namespace elbeRo.StateMachine
{
	public interface IStateMachineController : Graphs.IGraphController
	{
		IStateMachine StateMachine { get; }

		/// <summary>
		/// The runtime can be both read and assigned, so a controller can be linked to the runtime
		/// that is running it.
		/// </summary>
		IStateMachineRuntime Runtime { get; set; }

		int ParameterCount { get; }

		IStateMachineParameter								GetParameter(string name);
		IStateMachineParameter								GetParameterAt(int index);
		bool												ValidateParameterIndex(int index);
		/// <summary>
		/// Takes the same ParameterRecord entries that IStateMachineRecord keeps as its serialized
		/// parameters.
		/// </summary>
		void												InitializeParameters(ParameterRecord[] parameters);
		/// <summary>
		/// Filters by ParameterType, while the overload with no argument returns every parameter.
		/// </summary>
		List<IStateMachineParameter>						GetParameters(ParameterType type);
		List<IStateMachineParameter>						GetParameters();
		List<IStateMachineParameter>						FindParameters(Predicate<IStateMachineParameter> predicate);
		IStateMachineParameter								GetSerializedParameter(int index);
		bool												HasParameter(string parameterName);
		bool												HasParameter(int id);
		int													FindParameter(string parameterName);
		int													FindParameter(int id);

		/* -------------------------------------------- SETTER - GETTER -------------------------------------------- */
		void SetBool(string name, bool value);
		void SetBool(int id, bool value);
		bool GetBool(string name);
		bool GetBool(int id);

		void SetFloat(string name, float value);
		void SetFloat(int id, float value);
		float GetFloat(string name);
		float GetFloat(int id);

		void SetInt(string name, int value);
		void SetInt(int id, int value);
		int GetInt(string name);
		int GetInt(int id);

		/// <summary>
		/// Trigger is the only parameter kind with a setter and no getter.
		/// </summary>
		void SetTrigger(string name);
		void SetTrigger(int id);

		void SetString(string name, string value);
		void SetString(int id, string value);
		string GetString(string name);
		string GetString(int id);

		void SetVector2(string name, Vector2 value);
		void SetVector2(int id, Vector2 value);
		Vector2 GetVector2(string name);
		Vector2 GetVector2(int id);

		void SetVector3(string name, Vector3 value);
		void SetVector3(int id, Vector3 value);
		Vector3 GetVector3(string name);
		Vector3 GetVector3(int id);

		void SetQuaternion(string name, Quaternion value);
		void SetQuaternion(int id, Quaternion value);
		Quaternion GetQuaternion(string name);
		Quaternion GetQuaternion(int id);

		void SetColor(string name, Color value);
		void SetColor(int id, Color value);
		Color GetColor(string name);
		Color GetColor(int id);

		/// <summary>
		/// Object parameters hold UnityEngine.Object references, the kind that
		/// ParameterType.GameObject also falls under.
		/// </summary>
		void SetObject(string name, UnityEngine.Object value);
		void SetObject(int id, UnityEngine.Object value);
		UnityEngine.Object GetObject(string name);
		UnityEngine.Object GetObject(int id);

		/// <summary>
		/// Instance parameters hold any plain object, not only a UnityEngine.Object.
		/// </summary>
		void SetInstance(string name, object value);
		void SetInstance(int id, object value);
		object GetInstance(string name);
		object GetInstance(int id);
	}
}
