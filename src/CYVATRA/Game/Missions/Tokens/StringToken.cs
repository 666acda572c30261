using UnityEngine;
using CYVATRA.Game.Missions.Records;

namespace CYVATRA.Game.Missions.Tokens {
	/// <summary>
	/// Token con campo string para localización.
	/// </summary>
	public sealed class StringToken : AbstractToken {
		/// <summary>
		/// Valor constante del token.
		/// </summary>
		[SerializeField] string value;

		/// <summary>
		/// Obtener valor instanciado del token.
		/// </summary>
		/// <returns>Valor instanciado.</returns>
		/// <param name="record">Record del quest token.</param>
		public override string GetValue (QuestRecord record) {
			// A constant token returns the stored string; otherwise the value comes from a
			// property looked up by name.
			return this.constant ? this.value.ToString() : this.GetPropertyValue(record);
		}
	}

}
