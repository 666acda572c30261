/*
 * Objective completed by picking up every collectible placed in the trickset. Activate gathers the
 * static coins under the trickset root in hierarchy order, and each added collectible adds one
 * iteration and subscribes to its Collected event. Each pickup removes the collectible and
 * completes one iteration, and the last removal completes the objective for the dolphin. One
 * collectible at a time is current and carries the target indicator. When the current one is
 * collected, the next is picked by distance weighted against the collector's facing. Finishing the
 * objective destroys its game object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYVATRA.Level;
using CYVATRA.Game;
using CYVATRA.Game.Dolphin;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using CYVATRA.UI;
using elbeRo.Pooling;
using elbeRo.Singleton;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Show/Objective/CollectObjective")]
	public class CollectObjective : Objective
	{


		protected Collectible currentCollectible;
		protected List<Collectible> collectibles = new List<Collectible>();

		public override void Activate ()
		{
			// collect all objects in the hierarchy, we don't have to use the object pool
			// since it has a guaranty that the order of the objects will depend of the way they
			// are placed in the hierarchy. this never could be assured on the object pool.

			CollectibleCoinStatic[] coins = LevelManager.CurrentLevelController.CurrentTricksetRuntime.TricksetRoot.GetComponentsInChildren<CollectibleCoinStatic>();
			for(int i=0;i<coins.Length;++i)
			{
				AddCollectible(coins[i]);
			}

			if(collectibles.Count > 0)
			{
				SetCurrent(collectibles[0]);
			}
			
			base.Activate();
		}

		/// <summary>
		/// Collectibles already in the list are ignored, so the Collected handler and the iteration
		/// count are added only once per collectible. Subclasses call this from their own Activate.
		/// </summary>
		public void AddCollectible(Collectible c)
		{
			if(!collectibles.Contains(c))
			{
				c.Collected += HandleCollectibleCollected;
				collectibles.Add(c);
				AddIterations(1);
			}
		}

		public void RemoveCollectible(Collectible c)
		{
			if(collectibles.Contains(c))
			{
				collectibles.Remove(c);
				CompleteIteration();

				// Reaching an empty list completes the objective, with the dolphin as the one
				// credited.
				if(collectibles.Count <= 0)
				{
					SetCompleted(Dolphin.Instance);
				}
			}
		}

		/// <summary>
		/// Before switching, the indicator on the previous current collectible is returned to the
		/// pool, so only the new current one shows the AddTargetIndicator result.
		/// </summary>
		protected void SetCurrent(Collectible collectable)
		{
			if(currentCollectible != null)
			{

				UITargetIndicator indicator = currentCollectible.GetComponent<UITargetIndicator>();
				if(indicator)
				{
					GameObjectPool.ReturnToPool(indicator.gameObject);
				}
			}

			currentCollectible = collectable;

			AddTargetIndicator ind = currentCollectible.GetComponent<AddTargetIndicator>();
			if(ind)
			{
				ind.Execute();
			}
		}

		protected override void FinishObjective ()
		{
			base.FinishObjective ();
			GameObject.Destroy(gameObject);
		}

		private void HandleCollectibleCollected(Collectible collectible, GameObject collector)
		{
			// A destroyed or null collector or collectible is ignored, so nothing is removed or
			// counted.
			if(!collector || !collectible) return;

			RemoveCollectible(collectible);

			Obstacle obstacle = collectible.GetComponent<Obstacle>();
			if(obstacle && obstacle.indicator)
			{
				GameObjectPool.ReturnToPool(obstacle.indicator.gameObject);
			}

			// if current, chose the next one, or chose the closest to the dolphin

			if(currentCollectible == collectible && collectibles.Count > 0)
			{
				Collectible closestCollectible = null;
				float minD = float.MaxValue;

				for(int i=0;i<collectibles.Count;i++)
				{
					if(collectibles[i]!=collectible)
					{
						
						float distance = Vector3.Distance(collector.transform.position, collectibles[i].cachedTransform.position);
						// The score is distance times (1 − dot(forward, direction)). A coin
						// straight ahead at 10 units scores 10 × 0 = 0, and one behind at 2 units
						// scores 2 × 2 = 4. Coins in front are preferred, and one dead ahead wins
						// at any distance.
						distance = distance * (1.0f - Vector3.Dot(collector.transform.forward, (collectibles[i].cachedTransform.position - collector.transform.position).normalized));
						if(distance < minD)
						{
							closestCollectible = collectibles[i];
							minD = distance;
						}
					}
				}
				
				if(closestCollectible)
				{
					SetCurrent(closestCollectible);
				}
			}
		}
	}
}
