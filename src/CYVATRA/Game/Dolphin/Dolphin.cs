/*
 * Holds two components of the player's dolphin. Dolphin is a scene singleton that caches its
 * sibling physics, bend, control and spawner components in OnAwake and hands them out, partly
 * through IPlayerAgent. DolphinSpawner swaps the pooled costume model under the dolphin's
 * transform. The cached properties stay null until OnAwake has run.
 */
using CYVATRA.Game.Costumes;
using CYVATRA.Physics;
using elbeRo.General;
using elbeRo.Pooling;
using elbeRo.Singleton;
using UnityEngine;

namespace CYVATRA.Game.Dolphin
{
	/// <summary>
	/// The player's dolphin in a show: the agent the objectives, camera and show actions act on.
	/// </summary>
	[AddComponentMenu("CYVATRA/Dolphin/Dolphin")]
	[RequireComponent(typeof(Rigidbody))]
	[RequireComponent(typeof(Buoyancy))]
	[RequireComponent(typeof(DolphinBend))]
	[RequireComponent(typeof(DolphinBendController))]
	[RequireComponent(typeof(DolphinSpawner))]
	[RequireComponent(typeof(DolphinControls))]
	public class Dolphin : MonoBehaviourSingleton<Dolphin>, IPlayerAgent
	{
		/// <summary>
		/// Not stored: reads LocalPlayer.CurrentPlayerData on each access.
		/// </summary>
		public PlayerData Player { get { return LocalPlayer.CurrentPlayerData; } }

		public Buoyancy Buoyancy { get; private set; }

		public DolphinBend Bend { get; private set; }

		public DolphinBendController BendController { get; private set; }

		public Rigidbody CachedRigidbody { get; private set; }

		public DolphinControls Controls { get; private set; }

		public DolphinSpawner Spawner { get; private set; }

		public DolphinState State { get; private set; }

		public GameObject CachedGameObject { get { return cachedGameObject; } }

		public Transform CachedTransform { get { return cachedTransform; } }

		IPlayerControls IPlayerAgent.Controls { get { return Controls; } }

		IPlayerSpawner IPlayerAgent.Spawner { get { return Spawner; } }

		protected override void OnAwake()
		{
			base.OnAwake();
			Buoyancy = GetComponent<Buoyancy>();
			// GetComponentInChildren checks this object first, so the bend components required
			// above are found here.
			Bend = GetComponentInChildren<DolphinBend>();
			BendController = GetComponentInChildren<DolphinBendController>();
			CachedRigidbody = GetComponent<Rigidbody>();
			Controls = GetComponent<DolphinControls>();
			Spawner = GetComponent<DolphinSpawner>();
		}

		public void SetState(DolphinState state)
		{
			State = state;
		}

		public void ToggleAllTweens(bool play)
		{
			// Only tweens that target this transform are paused or resumed.
			var tweens = Go.tweensWithTarget(cachedTransform);
			for (int i = 0; i < tweens.Count; i++)
			{
				if (play)
					tweens[i].play();
				else
					tweens[i].pause();
			}
		}
	}

	/// <summary>
	/// Puts the selected costume's model on the dolphin, replacing the one it wore.
	/// </summary>
	public class DolphinSpawner : CachedMonoBehaviour, IPlayerSpawner
	{
		public CostumeItem CurrentCostume { get; private set; }

		public DolphinCostume CostumeInstance { get; private set; }

		public void SetCostume(int costumeId)
		{
			// Asking for the worn costume again does nothing. On the first call CurrentCostume is
			// null, so the swap goes ahead.
			if (CurrentCostume && CurrentCostume.CostumeId == costumeId)
			{
				return;
			}
			CostumeItem costume = CostumeDatabase.GetCostumeItem(costumeId);
			// An unknown id leaves the current costume and its instance unchanged.
			if (!costume)
			{
				return;
			}
			if (CostumeInstance)
			{
				// The old model goes back to the pool first. Clearing the reference means a
				// costume without a prefab leaves CostumeInstance null.
				GameObjectPool.ReturnToPool(CostumeInstance.cachedGameObject);
				CostumeInstance = null;
			}
			CurrentCostume = costume;
			if (costume.CostumePrefab)
			{
				// Spawned as a child at the dolphin's current position and rotation.
				GameObject costumeObject = GameObjectPool.Instantiate(costume.CostumePrefab.gameObject, cachedTransform, cachedTransform.position, cachedTransform.rotation, null);
				CostumeInstance = costumeObject.GetComponent<DolphinCostume>();
				// The costume wears the items saved for it, as the ghost's spawner does with its record.
				CostumeEquip equip = costumeObject.GetComponent<CostumeEquip>();
				// Must be set before SpawnAllEquippedItems so the items spawned are those of this
				// costume.
				equip.CostumeID = costumeId;
				equip.SpawnAllEquippedItems();
			}
		}
	}
}
