/*
 * Drives the stars, coins and chests on the level finish screen. On enable it reads the current
 * level result and hides the lit stars. It also spawns an event or regular particle effect under
 * this object, returns any coin that flew earlier to its recorded start, and opens or closes each
 * chest from the star count kept in cloud save. Callers then reveal stars one at a time with
 * ActivateStar. For each star at or above the previous star count, CollectCoin tweens the coin to
 * the bill target, and on arrival CollectedCoin pays the reward if the star is new. Disabling
 * destroys the effect, kills the tweens and resets the chests.
 */
using System;
using System.Collections.Generic;
using CYVATRA.Level;
using CYVATRA.Score;
using CYVATRA.GameLogic;
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.UI;

namespace CYVATRA.UI.Menu
{
	[AddComponentMenu("CYVATRA/UI/FinishScreenStars")]
	public sealed class FinishScreenStars : UIBase
	{
		[SerializeField]
		private GameObject[] enabledStars;

		[SerializeField]
		private GameObject[] disabledStars;

		[SerializeField]
		private GameObject[] coins;

		[SerializeField]
		private UILabel coinsLabel;

		[SerializeField]
		private ParticleSystem coinsAddEffect;

		[SerializeField]
		private FinishScreenScoreDisplay scoreDisplay;
		
		[SerializeField] private List<GameObject> chests;
		[SerializeField] private Transform billTarget;
		[SerializeField] private GameObject effectEventPrefab;
		[SerializeField] private GameObject effectRegularPrefab;

		/// <summary>
		/// Spawned in OnEnable and moved onto each star by ActivateStar; it is destroyed on disable
		/// or destroy, so each enable builds a fresh one.
		/// </summary>
		private GameObject effectInstance;

		/// <summary>
		/// Raised with the coin reward when the coin for a newly earned star lands; the empty
		/// default delegate lets it be invoked without a null check.
		/// </summary>
		public event Action<int> OnCoinCollected = delegate { };

		/// <summary>
		/// Where each coin was when its fly-out began, filled by CollectCoin; OnEnable moves coins
		/// back here because the tween leaves them at the bill target.
		/// </summary>
		Dictionary<GameObject, Vector3> coinStartPositions = new Dictionary<GameObject, Vector3>();

        protected override void OnEnable()
        {
            base.OnEnable();
            
            PlayableLevelResult levelResult = LevelManager.CurrentLevelResult;
            if (levelResult != null)
            {
                foreach (var star in enabledStars)
                {
                    NGUITools.SetActive(star, false);
                }

                GameObject effectPrefab = levelResult.Level.ShowType == ShowType.EventShow ? effectEventPrefab : effectRegularPrefab;
                // Either prefab may be unassigned; then no effect exists and ActivateStar skips
                // the particles.
                if (effectPrefab)
                {
                    effectInstance = Instantiate(effectPrefab, cachedTransform.position, Quaternion.identity) as GameObject;
                    effectInstance.transform.parent = cachedTransform;
                    effectInstance.transform.localScale = Vector3.one;
                }
                
                for (int i = 0; i < coins.Length; i++)
                {
                    Vector3 startPos;
                    GameObject coin = coins[i];
                    // Coins that never flew have no entry and stay where they are.
                    if (coinStartPositions.TryGetValue(coins[i], out startPos))
                    {
                        coin.transform.position = startPos;
                    }
                }

                string levelIdentifierKey = "LevelStars" + levelResult.Level.LevelId;
                // Chest i opens when i is below this count, so with 2 saved stars chests 0 and 1
                // play Opened and the rest play Close; with nothing saved the default 0 closes
                // every chest.
                int stars = CloudSave.GetInt(levelIdentifierKey, Mathf.Max, 0);
                for (int i = 0; i < chests.Count; i++)
                {
                    if (i < stars)
                    {
                        OpenChest(i);
                    }
                    else
                    {
                        CloseChest(i);
                    }
                }

                // Coins start hidden; CollectCoin shows each one only when its star is activated.
                for (int i = 0; i < coins.Length; i++)
                {
                    EnableCoin(i, false);
                }
            }
            
            
        }

		protected override void OnDisable()
		{
			// While the application shuts down, the effect and tweens are left alone and only the
			// chest reset below runs.
			if (!global::elbeRo.General.CachedMonoBehaviour.IsApplicationShuttingDown)
			{
				if (effectInstance)
				{
					Destroy(effectInstance);
				}
				KillAllTweens();
			}
			
			base.OnDisable();
			
			// Plays Closed on every chest so the screen starts closed before OnEnable opens the
			// earned chests again.
			for (int i = 0; i < chests.Count; i++)
			{
				ResetChestState(i);
			}
		}

		private void OnDestroy()
		{
			if (!global::elbeRo.General.CachedMonoBehaviour.IsApplicationShuttingDown)
			{
				if (effectInstance)
				{
					Destroy(effectInstance);
				}
				KillAllTweens();
			}
		}

		/// <summary>
		/// The index is used for the coin, the chest and the star at once, so it must be a valid
		/// index into coins.
		/// </summary>
		public void CollectCoin(int index)
		{
			GameObject coin = coins[index];

			EnableCoin(index, true);
			
			OpenChest(index);

			// Recorded before the tween moves the coin, so OnEnable can put it back.
			coinStartPositions[coin] = coin.transform.position;

			var dirToTarget = billTarget.transform.position - coin.transform.position;
			// Builds a three-point path: the start, a midpoint halfway toward the target dropped
			// by 0.25 to 0.5 units, and the target. With the coin at (0,0,0), the target at
			// (2,2,0) and a drop of 0.3, the midpoint is (1,0.7,0).
			Vector3[] vec_array = new Vector3[3] {
				coin.transform.position,
				coin.transform.position - Vector3.up * UnityEngine.Random.Range(0.25f, 0.5f) + dirToTarget * 0.5f,
				billTarget.transform.position
			};
			GoSpline path = new GoSpline(vec_array);
							
			// A one-second tween; CollectedCoin runs only on completion, so a tween killed on
			// disable pays no reward.
			Go.to(coin.transform, 1f, new GoTweenConfig()
				.positionPath(path)
				.onComplete((goTween =>
				{								
					CollectedCoin(index);
				}))
			);
		}		

		public void ShowStar(int star_nr, bool show_animation)
		{
			NGUITools.SetActive(enabledStars[star_nr], true);
			if (show_animation)
			{
				// Go.from animates the star from near-zero scale up to its current scale with a
				// bounce.
				Go.from(enabledStars[star_nr].transform, 0.25f, new GoTweenConfig().scale(Vector3.one * 0.00001f).setEaseType(GoEaseType.BounceOut));
			}
		}

		public void EnableCoin(int index, bool enable)
		{
			// Out-of-range indexes are ignored, as in OpenChest.
			if (index < coins.Length)
			{
				NGUITools.SetActive(coins[index], enable);
			}
		}

		public void OpenChest(int index)
		{
			if (index < chests.Count)
			{
				var chest = chests[index];
				var anim = chest.GetComponent<Animator>();
				if (anim != null)
				{
					anim.Play("Opened");
				}
			}
		}

		public void CloseChest(int index)
		{
			var chest = chests[index];
			var anim = chest.GetComponent<Animator>();
			if (anim != null)
			{
				anim.Play("Close");
			}
		}

		public void ResetChestState(int index)
		{
			var chest = chests[index];
			var anim = chest.GetComponent<Animator>();
			if (anim != null)
			{
				anim.Play("Closed");
			}
		}

		public void ActivateStar(int index)
		{
			// An index beyond either star array does nothing at all.
			if (disabledStars.Length > index && enabledStars.Length > index)
			{
				if (effectInstance)
				{
					effectInstance.transform.position = enabledStars[index].transform.position;
					var system = effectInstance.GetComponent<ParticleSystem>();
					if (system)
					{
						// Simulating with restart set rewinds the particle system before Play, so
						// each star gets a fresh burst at its own position.
						system.Simulate(0.005f, true);
						system.Play();
					}
				}
				
				ShowStar(index, true);
				int previousStars = LevelManager.CurrentLevelResult.PreviousStars;
				
				// Stars already held before this run show without a coin; with 1 previous star,
				// only indexes 1 and up fly a coin.
				if (index >= previousStars)
				{
				    CollectCoin(index);
				}
			}
		}

		private void KillAllTweens()
		{
			foreach (var coin in coins)
			{
				Go.killAllTweensWithTarget(coin.transform);
			}
				
			foreach (var star in enabledStars)
			{
				Go.killAllTweensWithTarget(star.transform);
			}
		}
		
		private void CollectedCoin(int index)
		{
			NGUITools.SetActive(coins[index], false);
			
			var levelResult = LevelManager.CurrentLevelResult;

			int starValue = index + 1;
			// starValue is 1-based, and only stars earned this run pay. With 1 previous star and 3
			// new stars, indexes 1 and 2 pay and index 0 does not.
			bool newStar = (starValue <= levelResult.NewStars && starValue > levelResult.PreviousStars);

			if (newStar)
			{
				int reward = GameSettings.GetLevelStarCoins(starValue);
				scoreDisplay.AddScore(reward);
				OnCoinCollected(reward);
			}

			// The effect plays for every landed coin, including coins that paid nothing.
			if (coinsAddEffect)
			{
				coinsAddEffect.Play();
			}
		}
	}
}
