/*
 * An objective that opens a chest when a player agent touches treasureCollider, but only after the
 * ObstacleEffectTweenScale on this object has finished. The touch removes every net in the scene,
 * plays the open animation and a bell, and completes the objective after a wait. Completion awards
 * the objective's points plus a separate fixed bonus that a TreasureMessage shows in the HUD.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using elbeRo;
using elbeRo.Pooling;
using elbeRo.Audio;
using elbeRo.General;
using elbeRo.Input;
using elbeRo.Physics;

using CYVATRA.Game.Dolphin;
using CYVATRA.UI;
using CYVATRA.UI.Menu;
using CYVATRA.UI.Score;
using CYVATRA.Score;

namespace CYVATRA.Show.Tricks
{
    public sealed class TreasureObjective : Objective
	{
		[SerializeField]
		private int bonusPoints = 10;

		[SerializeField]
		private TreasureMessage messagePrefab;

		[SerializeField]
		private Collider treasureCollider;
		
		[SerializeField]
		private LayerMask treasureLayerMask;
		
		private Animator treasureOpenAnimator;
		
		/// <summary>
		/// Set on the first accepted touch so the chest opens only once.
		/// </summary>
		private bool chestHit = false;
		
		private TreasureMessage bonusScore;

		private ObstacleEffectTweenScale tween;

		/// <summary>
		/// False until the scale-in tween completes; HandleTweenCompleted sets it.
		/// </summary>
		private bool canTrigger;


		protected override void Awake()
		{
			base.Awake();

			treasureOpenAnimator = GetComponent<Animator>();
			if (treasureCollider)
            {
                var d = treasureCollider.gameObject.AddComponent<TriggerDelegate>();
                d.ignoreTrigger = false;
                d.targetLayerMask = treasureLayerMask;
                d.hideFlags = HideFlags.HideInInspector;
                d.TriggerEnter += HandleTreasureTriggerEnter;
            }
			canTrigger = false;
			tween = GetComponent<ObstacleEffectTweenScale>();
			// No null check, so this object must carry an ObstacleEffectTweenScale.
			tween.OnTweenComplete += HandleTweenCompleted;
		}


        #region Create Message

        private void OnDestroy()
		{
			ClearMessage();
		}

        public override void SetCompleted(Game.IPlayerAgent agent)
		{
			// Does nothing unless IsActive.
			if (IsActive)
			{
				state = State.Completed;

				OnObjectiveCompleted();

				// Any pending finish coroutine is killed so only the one with the current
				// completionDelay runs.
				if (objectiveFinishedCoroutine != null)
				{
					objectiveFinishedCoroutine.KillCoroutine();
					objectiveFinishedCoroutine = null;
				}	
				
				objectiveFinishedCoroutine = elbeRo.General.Coroutine.Create(WaitAndFinishObjective(completionDelay));

				// When Points is zero or less, neither the main score nor the bonus is given.
				if (Points > 0)
				{
					// Create the score and add it to the player
					ScoreBonus score = ObjectPoolManager.CreateObject<ScoreBonus>();
					score.Description = GetLocalizedDescription();
					score.Points = GetPoints();	
					score.ShowMessage = true;
					score.UseMultiplier = true;
                    ScoreManager.AddScore(score, agent.Player);

                    // Create the bonus score
                    Transform parent = AbstractHUDMenu.CurrentHUD.cachedTransform;
                    GameObject messageObject = GameObjectPool.Instantiate(messagePrefab.gameObject, parent);
                    bonusScore = messageObject.GetComponent<TreasureMessage>();
                    bonusScore.SetScoreTarget(agent.Player);
                    bonusScore.Bounce();
                    bonusScore.SetPoints(bonusPoints);
                    bonusScore.position = cachedTransform.position;
                    bonusScore.StartDismissTimer();

                    // Make sure to add it seperately
                    ScoreBonus bonusScoreObject = ObjectPoolManager.CreateObject<ScoreBonus>();
                    bonusScoreObject.Points = bonusPoints;
                    bonusScoreObject.ShowMessage = false;
                    // Without the multiplier the bonus adds exactly bonusPoints, e.g. 10, and
                    // ShowMessage is off because the TreasureMessage already displays it.
                    bonusScoreObject.UseMultiplier = false;
                    ScoreManager.AddScore(bonusScoreObject, agent.Player);
                }
			}
		}
		
		public void ClearMessage()
		{
			if(bonusScore != null)
			{
				bonusScore.Clear();
			}
		}
		
		private void HandleTweenCompleted()
		{
			// Unsubscribing means only the first completion of the tween matters.
			tween.OnTweenComplete -= HandleTweenCompleted;
			canTrigger = true;
		}
		#endregion
		
		private void HandleTreasureTriggerEnter(Collider thisCollider, Collider otherCollider)
		{
			var agent = otherCollider.gameObject.GetComponent<Game.IPlayerAgent>();
			if (agent != null && canTrigger && IsActive && !chestHit)			
			{
				// Every TreasureChestNet in the scene is faded out, not just nets near this chest;
				// nets without an Obstacle stay.
				foreach (var net in GameObject.FindObjectsOfType<TreasureChestNet>())
				{
					var obstacle = net.GetComponent<Obstacle>();
					if (obstacle)
						obstacle.FadeAndDestroy(true);
				}
						
				treasureOpenAnimator.SetBool("TreasureChest", true);
				
				// WaitAndComplete delays SetCompleted by the length of whichever state layer 0 is
				// in at this moment.
				float wait = treasureOpenAnimator.GetCurrentAnimatorStateInfo(0).length;
				AudioManager.Play("bell_hit");
				elbeRo.General.Coroutine.Create(WaitAndComplete(wait, agent));
				chestHit = true;
				// Both flags block further touches even while completion is still pending.
				canTrigger = false;
			}
		}
		
		private IEnumerator WaitAndComplete(float wait, Game.IPlayerAgent agent)
		{
			yield return new WaitForSeconds(wait);
			SetCompleted(agent);
		}
	}
}
