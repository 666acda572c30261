using UnityEngine;
using CYVATRA.Game.Missions.Records;

namespace CYVATRA.Game.Missions.Tokens {
	
	/// <summary>
	/// Token con campo float para localización.
	/// </summary>
	public sealed class FloatToken : AbstractToken {
		/// <summary>
		/// Valor constante del token.
		/// </summary>
		[SerializeField] float value;

		/// <summary>
		/// Obtener valor instanciado del token.
		/// </summary>
		/// <returns>Valor instanciado.</returns>
		/// <param name="record">Record del quest token.</param>
		public override string GetValue (QuestRecord record) {
			// A constant token uses the stored float with the current culture's format; otherwise
			// the value comes from a property looked up by name.
			return this.constant ? this.value.ToString() : this.GetPropertyValue(record);
		}
	}

}
