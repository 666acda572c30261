/*
 * Grid of world items. FillGrid spawns a pooled item for each visible world, adds a Rate-us item,
 * repositions the grid and calls UpdateData. UpdateData checks unlocks, schedules staggered unlock
 * animations for pending worlds and refreshes every item. While enabled, the grid reruns
 * UpdateData on each UnlockWorldEvent. Disabling removes the listener and kills the pending unlock
 * coroutines. After PostInit, the grid scrolls to the first pending-unlock world, or to the
 * default focus world.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using elbeRo.Singleton;
using elbeRo.Pooling;
using elbeRo.General;
using CYVATRA.World;
using CYVATRA.UI.World;
using CYVATRA.Legacy;
using CYVATRA.Events.World;
using elbeRo.EventSystems;
using Coroutine = elbeRo.General.Coroutine;
using elbeRo;

namespace CYVATRA.UI.Menu {
	[AddComponentMenu("CYVATRA/UI/UIWorldSelectionGrid")]
	public sealed class UIWorldSelectionGrid : UIGridExtended {

		/// <summary>
		/// Unlock coroutines started by UpdateData. OnDisable kills and clears them.
		/// </summary>
		private List<Coroutine> unlockCoroutines = new List<Coroutine>();

		protected override void OnEnable() {
			base.OnEnable();
			
			AbstractSingleton<EventSystem>.Instance.AddListener<UnlockWorldEvent<AbstractWorld>>(HandleUnlockWorldEvent);
		}

		protected override void OnDisable() {
			AbstractSingleton<EventSystem>.Instance.RemoveListener<UnlockWorldEvent<AbstractWorld>>(HandleUnlockWorldEvent);

			foreach(var coroutine in unlockCoroutines) {
				coroutine.KillCoroutine();
			}
			unlockCoroutines.Clear();

			base.OnDisable();
		}

		public override void ClearGrid() {
			if(Grid != null) {
				Grid.ClearItems<WorldItem>(false);
				Grid.Reposition();
			}

			base.ClearGrid();
		}

		public override void FillGrid() {
			base.FillGrid();

			ClearGrid();

			List<AbstractWorld> worlds = WorldManager.OrderedWorlds;

			// Used as the default when no visible world is both unlocked or pending and playable.
			// For example, with 5 worlds it is 4.
			float topPlayableLevelOffset = worlds.Count - 1;

			for(int i = 0; i < worlds.Count; i++) {
				AbstractWorld world = worlds[i];
				if(world.IsVisible) {
					SpawnWorldItem(world, i);
					if(world.IsUnlocked || world.IsPendingUnlock) {
						if(world.IsPlayable) {
							// Later matches overwrite earlier ones, so this ends at the highest
							// such index. For example, if worlds 0 to 2 qualify and 3 and 4 do
							// not, the Rate-us item spawns at 2.1.
							topPlayableLevelOffset = i;
						}
					}
				}
			}

			if(RateUsWorld.Instance.IsVisible) {
				// The 0.1 offset gives a spawn x between that world's index and the next one.
				SpawnWorldItem(RateUsWorld.Instance, topPlayableLevelOffset + 0.1f);
			}

			Grid.Reposition();
			UpdateData();
		}

		private void SpawnWorldItem(AbstractWorld world, float offset) {
			if(world != null) {
				// The offset becomes the x of the spawn position under the grid transform.
				GameObject go = GameObjectPool.Instantiate(world.UiPrefab, Grid.transform, new Vector3(offset, 0f, 0f));

				WorldItem item = go.GetComponent<WorldItem>();
				item.UpdateData(world);

				var draggable = item.GetComponent<UIDragObject>();
				if(draggable) {
					// Dragging an item moves cachedTransform rather than the item itself.
					draggable.target = cachedTransform;
				}

				Items.Add(item);
			}
		}

		private WorldItem GetWorldItem(AbstractWorld world) {
			for(int i=0; i<Items.Count; i++) {
				WorldItem item = Items[i] as WorldItem;
				// Linear search that returns null when no item shows the world. That null is then
				// passed straight to ScrollTo.
				if(item != null && item.World == world) {
					return item;
				}
			}
			return null;
		}

		protected override void PostInit() {
			base.PostInit();

			SelectLatestWorld();
		}

		private void SelectLatestWorld() {
			// A pending-unlock world takes precedence over the default focus world.
			AbstractWorld latestWorld = WorldManager.GetFirstPendingUnlockWorld();
			if(latestWorld != null) {
				ScrollTo(GetWorldItem(latestWorld));
			} else {
				ScrollTo(GetWorldItem(CYVATRA.GameLogic.GameSettings.DefaultWorldFocus));
			}
		}


		public override void UpdateData() {
			WorldManager.CheckAllWorldUnlocks();

			UIBaseSaturationExtension.SetSaturation(gameObject, 0f);

			if(Items != null) {
				// Unlock delays grow by one second per pending world, in item order. For example,
				// two pending worlds unlock at 1 and 2 seconds.
				float offset = 1f;
				for(int i=0; i<Items.Count; i++) {
					WorldItem item = Items[i] as WorldItem;
					if(item != null && item.World && item.World.IsPendingUnlock) {
						UnityEngine.Debug.Log(item.World, item);
						// Kept so that OnDisable can stop the unlocks before they fire.
						unlockCoroutines.Add(Coroutine.Create(WaitAndUnlock(offset, item)));
						offset++;
					}
					Items[i].UpdateData();
				}
			}

		}

		private IEnumerator WaitAndUnlock(float delay, WorldItem item) {
			// The item is checked before and after the wait, since Unity's null check turns false
			// if it is destroyed in the meantime.
			if(item) {
				yield return new UnityEngine.WaitForSeconds(delay);
				if(item) {
					item.PerformUnlock();
				}
			}
		}

		private void HandleUnlockWorldEvent(UnlockWorldEvent<AbstractWorld> ev) {
			// Any world unlock refreshes the whole grid rather than a single item.
			UpdateData();
		}

	}

} // namespace CYVATRA.UI.Menu
