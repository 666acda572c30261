using UnityEngine;
using CYVATRA.Game.Missions.Records;
using CYVATRA.Shop.Packages.Unlockables;

namespace CYVATRA.Game.Missions {
	
	/// <summary>
	/// Sub Goal que aumentan el conteo de progreso, ademas de sus propiedades internas que validan si fue completado, y obtiene recompensa si es necesario.
	/// </summary>
	[System.Serializable]
	public class SubGoal {
		/// <summary>
		/// Valor objetivo para determinar si sub goal fue completado.
		/// </summary>
		[SerializeField] private int targetValue;
		/// <summary>
		/// Recompensa en caso de que sea un Sub Goal adicional de quest.
		/// </summary>
		[SerializeField] private AbstractPrizeItem prize;
		/// <summary>
		/// Valor de cantidad de la recompensa, en caso de que sea un Sub Goal adicional de quest.
		/// </summary>
		[SerializeField] private int prizeAmount;

		/// <summary>
		/// Hace referencia a los ajustes del Quest al cual pertenece este Sub Goal.
		/// </summary>
		[SerializeField, HideInInspector] private AbstractQuestSettings questSettings;

		/// <summary>
		/// Inicializar nuevo Sub Goal
		/// </summary>
		/// <param name="quest">Quest al que pertence.</param>
		public SubGoal (AbstractQuestSettings quest) : base() {
			// Settings are kept on the sub goal so it can be traced back to its quest; Unity
			// serializes the reference but the inspector hides it.
			this.questSettings = quest;
		}

		/// <summary>
		/// Valor objetivo para determinar la finalización.
		/// </summary>
		/// <value>Valor objetivo</value>
		public int TargetValue { get { return this.targetValue; } }
		/// <summary>
		/// Recompensa si es un Sub Goal adicional de Quest.
		/// </summary>
		/// <value>Recompensa.</value>
		public AbstractPrizeItem Prize { get { return this.prize; } }
		/// <summary>
		/// Cantidad de recompensa si es un Sub Goal adicional de Quest.
		/// </summary>
		/// <value>Cantidad de recompensa.</value>
		public int PrizeAmount { get { return this.prizeAmount; } }
	
		/// <summary>
		/// Crear registro con datos de Sub Goal para guardar en SaveData.
		/// </summary>
		public SubGoalRecord CreateRecord() {
			// Each call yields a new record that copies target, prize and amount, so later edits
			// to the settings do not reach records already created.
			return new SubGoalRecord(this);
		}
	}

}
