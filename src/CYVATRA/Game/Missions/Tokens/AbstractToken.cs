using UnityEngine;
using System;
using Object = UnityEngine.Object;
using CYVATRA.Game.Missions.Records;

namespace CYVATRA.Game.Missions.Tokens {
	
	/// <summary>
	/// Clase base de Tokens de Localizacion, los cuales son reemplazados por datos definidos dependiendo de su contexto.
	/// </summary>
	public abstract class AbstractToken : ScriptableObject {
		/// <summary>
		/// Token de localización.
		/// </summary>
		[SerializeField] private string token;

		/// <summary>
		/// Es <c>true</c> si el token es constante; de lo contrario, es <c>false</c>.
		/// </summary>
		[SerializeField, HideInInspector] protected bool constant = true;
		/// <summary>
		/// Asset del Quest al que pertenece este token.
		/// </summary>
		[SerializeField, HideInInspector] private AbstractQuestSettings targetSettings;
		/// <summary>
		/// Nombre de la propiedad a buscar en el record o en QuestSettings.
		/// </summary>
		[SerializeField, HideInInspector] private string propertyName;

		/// <summary>
		/// Funcion abstracta para recibir valor de token.
		/// </summary>
		/// <returns>Valor de token.</returns>
		/// <param name="record">Record con datos instanciados de Quest.</param>
		public abstract string GetValue(QuestRecord record);

		/// <summary>
		/// Obtiene el Token de usuario que va a ser remplazado.
		/// </summary>
		/// <value>Token.</value>
		public string Token { get { return this.token; } }
		/// <summary>
		/// Nombre de la propeidad a Buscar en QuestSettings.
		/// </summary>
		/// <value>Nombre de la propiedad.</value>
		public string PropertyName { get { return this.propertyName; } }
		/// <summary>
		/// Referencia hacia QuestSettings a la cual el token pertence.
		/// </summary>
		/// <value>TargetSettings.</value>
		public AbstractQuestSettings TargetSettings { get { return this.targetSettings; } }

		/// <summary>
		/// Habilitar Unity MB.
		/// </summary>
		protected virtual void OnEnable() {
			// The asset is hidden in the hierarchy, as tokens are created as sub-assets of a
			// quest.
			this.hideFlags = HideFlags.HideInHierarchy;
		}

		/// <summary>
		/// Obtener valor de una propiedad publica por medio de Reflection.
		/// </summary>
		/// <returns>El acceso a la propiedad.</returns>
		/// <param name="record">Record con datos instanciados de Quest.</param>
		protected string GetPropertyValue(QuestRecord record) {
			// The record is searched first, so a public property on QuestRecord hides one with the
			// same name on the settings.
			System.Reflection.PropertyInfo info = record.GetType().GetProperty(this.PropertyName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
			if(info != null){
				// Convert.ToString turns a null property value into an empty string.
				return System.Convert.ToString(info.GetGetMethod().Invoke(record, null));
			}
			// The lookup falls back to the settings type with the same name.
			info = this.TargetSettings.GetType().GetProperty(this.PropertyName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
			if(info != null){
				return System.Convert.ToString(info.GetGetMethod().Invoke(this.TargetSettings, null));
			}
			// When neither type has the property, null is returned and the caller receives null as
			// the token value.
			return null;
		}
	}

}
