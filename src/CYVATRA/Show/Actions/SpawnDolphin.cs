/*
 * On state entry, moves the Dolphin singleton to the ShowData spawn point for the configured side
 * and dresses it in a costume. It refreshes its power-ups when allowed and makes it the local
 * player's agent.
 */
namespace CYVATRA.Show.Actions
{
	using elbeRo.Singleton;
	using CYVATRA.Game.Dolphin;
	using CYVATRA.PowerUps;
	using CYVATRA.Shop;

	using UnityEngine;

	[AddComponentMenu("CYVATRA/Show/Spawn Dolphin")]
	public class SpawnDolphin : AbstractShowAction
	{
		[SerializeField]
		private Side side;
		[SerializeField]
		private bool allowPowerUps = true;

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			var spawnPoint = MonoBehaviourSingleton<ShowData>.Instance.GetSpawnpoint(side);

			// If there is no spawn point for the side, the dolphin keeps its current position.
			if(spawnPoint)
			{
				MonoBehaviourSingleton<Dolphin>.Instance.cachedTransform.position = spawnPoint.position;
			}

			// Show correct costume
			int costumeID = CostumeManager.SelectedCostumeID;
			// A costume being tried out in the shop takes priority over the selected costume.
			if(ShopManager.CurrentTryOutCostume != null)
			{
				costumeID = ShopManager.CurrentTryOutCostume.CostumeId;
			}
			MonoBehaviourSingleton<Dolphin>.Instance.Spawner.SetCostume(costumeID);

			var controller = MonoBehaviourSingleton<Dolphin>.Instance.cachedTransform.GetComponent<DolphinPowerUpController>();
			if(controller && allowPowerUps)
			{
				controller.UpdatePowerUps();
			}

			LocalPlayer.CurrentPlayerData.Agent = MonoBehaviourSingleton<Dolphin>.Instance;
		}
	}
}
