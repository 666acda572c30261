using UnityEngine;
using System.Runtime.Serialization;
using elbeRo.Database;
using elbeRo.Serialization;
using CYVATRA.Shop.Packages.Unlockables;

namespace CYVATRA.Game.Missions.Records {

	/// <summary>
	/// Datos de los Sub Goal de Quest para guardar.
	/// </summary>
	[System.Serializable, DataContract]
	public class SubGoalRecord : SerializedUnique {
		/// <summary>
		/// Valor objetivo del Sub Goal.
		/// </summary>
		[SerializeField, DataMember] private int targetValue;
		/// <summary>
		/// Recompensa del sub goal.
		/// </summary>
		[SerializeField, DataMember] private AssetRef<AbstractPrizeItem> prize;
		/// <summary>
		/// Cantidad de recompensa del sub goal,
		/// </summary>
		[SerializeField, DataMember] private int prizeAmount;

		/// <summary>
		/// Records recompensa obtenida.
		/// </summary>
		[SerializeField, DataMember] private bool prizeCollected;

		/// <summary>
		/// Inicializar nuevo record de Sub Goal con datos del scriptable object correspondiente.
		/// </summary>
		/// <param name="subGoal">Sub goal.</param>
		public SubGoalRecord(SubGoal subGoal) {
			// Values are copied from the sub goal at creation; prizeCollected starts false.
			this.targetValue = subGoal.TargetValue; 
			this.prizeAmount = subGoal.PrizeAmount;
			this.prize = subGoal.Prize;
		}

		/// <summary>
		/// Obtiene el valor objetivo para determinar finalización.
		/// </summary>
		/// <value>TargetValue.</value>
		public int TargetValue { get { return this.targetValue; } }
		/// <summary>
		/// Obtiene la recompensa del sub goal adicional de quest.
		/// </summary>
		/// <value>Recomensa.</value>
		public AbstractPrizeItem Prize { get { return this.prize; } }
		/// <summary>
		/// Obtiene la cantidad de la recompensa del sub goal adicional de quest.
		/// </summary>
		/// <value>Cantidad.</value>
		public int PrizeAmount { get { return this.prizeAmount; } }
		/// <summary>
		/// Obtiene o establece si fuerton recompensados los usuaios al finalizar el quest.
		/// </summary>
		/// <value>True si fue recolectada, de lo contrario, falso.</value>
		public bool PrizeCollected { get { return this.prizeCollected; } private set { this.prizeCollected = value; QuestManager.Save(); } }
		
		/// <summary>
		/// Determina si el sub goal fue completado.
		/// </summary>
		/// <returns><c>true</c>, Si se completó <c>false</c> o no.</returns>
		/// <param name="progress">El progreso actual de quest.</param>
		public bool GetIsFinished(int progress) {
			// Reaching the target exactly counts as finished. For example, a target of 5 is met at
			// progress 5.
			return progress >= this.TargetValue;
		}

		/// <summary>
		/// Recompensa colectada para desbloquear al jugador.
		/// </summary>
		public AbstractPrizeItem CollectPrize() {
			// The collected flag is set, and saved, before the prize is unlocked, so a failure
			// while unlocking still leaves the prize marked as collected.
			this.PrizeCollected = true;
			AbstractPrizeItem prize = this.Prize;
			int amount = this.PrizeAmount;
			// A random prize resolves to a concrete item and amount, which replace the configured
			// amount; the resolved item is what gets unlocked and returned.
			if(this.Prize is RandomPrizeItem) {
				prize = (this.Prize as RandomPrizeItem).GetRandomReward(out amount);
			}
			prize.UnlockPrizeItem(amount);
			return prize;
		}

		/// <summary>
		/// Reemplaza reconmpensa actual con prueba de diagnostico.
		/// </summary>
		/// <param name="newReward">New reward.</param>
		public void OverwriteReward(AbstractPrizeItem newReward, int amount = 1){
			// Only the prize and amount are replaced; the collected flag is left as it is.
			this.prize = newReward;
			this.prizeAmount = amount;
		}
	}

}
