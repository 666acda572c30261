using elbeRo.Serialization;
using elbeRo.StateMachine.Parameters;

using UnityEngine;

namespace elbeRo.StateMachine
{
	/// <summary>
	/// Saved snapshot of a state machine: its current state and its parameter values.
	/// </summary>
	public interface IStateMachineRecord : ISerializedUnique
	{
		/// <summary>
		/// Stores the state as a hash rather than a reference, so the record can be serialized and
		/// matched to a state later.
		/// </summary>
		int CurrentStateUniqueHash { get; }
		/// <summary>
		/// Holds the saved parameter values that a controller loads.
		/// </summary>
		ParameterRecord[] Parameters { get; }

		/// <summary>
		/// Stores the given state as the record's current state hash.
		/// </summary>
		void			SetState(IState state);
		/// <summary>
		/// Brings the record's parameters in line with the controller's, so both hold the same set.
		/// </summary>
		void			SynchronizeParameters(IStateMachineController statemachineController);
		/// <summary>
		/// Reads a saved parameter by position in the Parameters array.
		/// </summary>
		ParameterRecord	GetParameterAt(int index);
		/// <summary>
		/// Returns the controller this record belongs to.
		/// </summary>
		IStateMachineController GetController();

		/// <summary>
		/// Looks up a saved parameter by its name.
		/// </summary>
		ParameterRecord	FindParameter(string name);
		/// <summary>
		/// Looks up a saved parameter by hash, which skips the string compare.
		/// </summary>
		ParameterRecord	FindParameter(int hash);

		/// <summary>
		/// Resets the saved state and parameter values.
		/// </summary>
		void			Reset();

		/* -------------------------------------------- SETTER - GETTER -------------------------------------------- */
		/// <summary>
		/// Sets an integer parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void	SetInt(string name, int value);

		/// <summary>
		/// Sets an integer parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void	SetInt(int hash, int value);

		/// <summary>
		/// Gets an integer parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		int		GetInt(string name);

		/// <summary>
		/// Gets an integer parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		int		GetInt(int hash);

		/// <summary>
		/// Sets a boolean parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void	SetBool(string name, bool value);

		/// <summary>
		/// Sets a boolean parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void	SetBool(int hash, bool value);

		/// <summary>
		/// Gets a boolean parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		bool	GetBool(string name);

		/// <summary>
		/// Gets a bool parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		bool	GetBool(int hash);

		/// <summary>
		/// Sets a float parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void	SetFloat(string name, float value);

		/// <summary>
		/// Sets a float parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void	SetFloat(int hash, float value);

		/// <summary>
		/// Returns a float parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		float	GetFloat(string name);

		/// <summary>
		/// Returns a float parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		float	GetFloat(int hash);

		/// <summary>
		/// Sets a string in the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void	SetString(string name, string value);

		/// <summary>
		/// Sets a string parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void	SetString(int hash, string value);

		/// <summary>
		/// Gets a string parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		string	GetString(string name);

		/// <summary>
		/// Gets a string parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		string	GetString(int hash);

		/// <summary>
		/// Sets a color parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void	SetColor(string name, Color value);

		/// <summary>
		/// Sets a color parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void	SetColor(int hash, Color value);

		/// <summary>
		/// Gets a color parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		Color	GetColor(string name);

		/// <summary>
		/// Gets a color parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		Color	GetColor(int hash);

		/// <summary>
		/// Sets a Vector2 in the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void	SetVector2(string name, Vector2 value);

		/// <summary>
		/// Sets a Vector2 in the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void	SetVector2(int hash, Vector2 value);

		/// <summary>
		/// Returns a Vector2 parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		Vector2	GetVector2(string name);

		/// <summary>
		/// Returns a Vector2 parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		Vector2	GetVector2(int hash);

		/// <summary>
		/// Sets a Vector3 in the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void	SetVector3(string name, Vector3 value);

		/// <summary>
		/// Sets a Vector3 in the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void	SetVector3(int hash, Vector3 value);

		/// <summary>
		/// Gets a Vector3 parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		Vector3	GetVector3(string name);

		/// <summary>
		/// Gets a Vector3 parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		Vector3	GetVector3(int hash);

		/// <summary>
		/// Sets a Quaternion parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void		SetQuaternion(string name, Quaternion value);

		/// <summary>
		/// Sets a Quaternion parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void		SetQuaternion(int hash, Quaternion value);

		/// <summary>
		/// Gets a Quaternion parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		Quaternion	GetQuaternion(string name);

		/// <summary>
		/// Gets a Quaternion parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		Quaternion	GetQuaternion(int hash);

		/// <summary>
		/// Sets a Object reference parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void		SetObject(string name, UnityEngine.Object value);

		/// <summary>
		/// Sets a Object reference parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void		SetObject(int hash, UnityEngine.Object value);

		/// <summary>
		/// Gets an Object reference parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		UnityEngine.Object	GetObject(string name);

		/// <summary>
		/// Gets an Object reference parameter of the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <returns>Value of the parameter if found, 0 if not.</returns>
		UnityEngine.Object	GetObject(int hash);

		/// <summary>
		/// Sets a object instance parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void		SetInstance(string name, object value);

		/// <summary>
		/// Sets a object instance parameter in the state machine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <param name="value">Value parameter is set to.</param>
		void		SetInstance(int hash, object value);

		/// <summary>
		/// Returns an object instance parameter of the statemachine (serialized data).
		/// </summary>
		/// <param name="name">Name of the parameter.</param>
		/// <returns>Object instance of the parameter if found, null if not.</returns>
		object		GetInstance(string name);

		/// <summary>
		/// Returns an object instance parameter of the statemachine (serialized data).
		/// </summary>
		/// <param name="hash">Hash of the parameter.</param>
		/// <returns>Object instance of the parameter if found, null if not.</returns>
		object		GetInstance(int hash);
	}
}
