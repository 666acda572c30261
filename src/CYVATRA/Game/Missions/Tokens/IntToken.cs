using UnityEngine;
using CYVATRA.Game.Missions.Records;

namespace CYVATRA.Game.Missions.Tokens {

	/// <summary>
	/// Token con campo int para localización.
	/// </summary>
	public sealed class IntToken : AbstractToken {
		/// <summary>
		/// Valor constante del token.
		/// </summary>
		[SerializeField] int value;

		/// <summary>
		/// Obtener valor instanciado del token.
		/// </summary>
		/// <returns>Valor instanciado.</returns>
		/// <param name="record">Record del quest token.</param>
		public override string GetValue (QuestRecord record) {
			// A constant token uses the stored int; otherwise the value comes from the record or
			// the settings through the property name.
			return this.constant ? this.value.ToString() : this.GetPropertyValue(record);
		}
	}

}
