/*
 * Defines the pooled popup that shows points, a description and a combo counter, plus a CYVATRA
 * variant that animates it. The base class counts points up on its label. It can keep itself over
 * a world position by projecting through the main camera and the UI camera. It clears its labels
 * and counters in OnReturnedToPool. ScoreMessageCYVATRA needs a player set through SetScoreTarget.
 * It drives a combo-cooldown fill from ScoreManager, and pulses and raises pitch when the combo
 * changes. On Dismiss it flies to that player's ScoreDisplay coin, then calls ShowEffect there and
 * returns to the pool.
 */
using UnityEngine;
using System.Xml.Serialization;

using elbeRo;
using elbeRo.Audio;
using elbeRo.Extensions;

/// <summary>
/// The Score Message is the score that pops out when you perform a trick, etc. 
/// </summary>
namespace CYVATRA.UI.Score
{
	[AddComponentMenu("CYVATRA/UI/ScoreMessage")]
	public class ScoreMessage : elbeRo.Legacy.NGUIExtensions.UI.UIBase
	{
		[SerializeField] protected UILabel pointsLabel;
		[SerializeField] protected UILabel descriptionLabel;
		[SerializeField, UnityEngine.Serialization.FormerlySerializedAs("multiplierLabel")] protected UILabel comboLabel;
		
		[HideInInspector] public Vector3 scale = Vector3.one;
		[HideInInspector] public Vector3 position;
		
		[SerializeField] private bool useCountUp = true;
		[SerializeField] private bool stayOnPosition;
		[SerializeField] private float countUpTime = .5F;
		
		protected int points = 0;
		protected int currentCombo = 0;
		
		protected bool dismiss = false;
		
		private elbeRo.General.Coroutine countUpCoroutine;
		
		private Camera uiCamera;
		
		protected CYVATRA.Game.PlayerData player;
		
		protected override void Awake ()
		{
			this.uiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
		}
		
		public virtual void Bounce()
		{
		}
		
		public virtual void Update()
		{
			// The world position goes to screen space through Camera.main, then back into world
			// space through the UI camera. Z is zeroed so the message stays on the UI plane.
			if (this.uiCamera && stayOnPosition)
			{
				Vector3 pos = this.position;
								Vector3 viewPos = Camera.main.WorldToScreenPoint(pos);
				
				pos = this.uiCamera.ScreenToWorldPoint(viewPos);
				
				pos.z = 0.0F; 
				
				this.cachedTransform.position = pos;
			}
		}
		
		public virtual void Dismiss()
		{
			elbeRo.Pooling.GameObjectPool.ReturnToPool(this.cachedGameObject);
		}
		
		public void SetPoints(int p)
		{
			// The points field takes the new value at once, while the label animates from the old
			// value. Setting 150 over 0 shows "+0" through "+150" across countUpTime. A repeat of
			// the same value, or useCountUp off, writes the label directly.
			if (this.useCountUp && this.points != p)
			{
				if (countUpCoroutine != null)
				{
					countUpCoroutine.KillCoroutine();
				}
				
				countUpCoroutine = elbeRo.Utilities.CounterUtility.StartCountUpTime(this.points, p, this.countUpTime, 0, delegate(int i)
				{
					UpdatePointsLabel(i);
				}, null, delegate()
				{
					countUpCoroutine = null;
				});
				
				this.points = p;
			}
			else
			{
				this.points = p;
				UpdatePointsLabel(points);
			}
		}

		public void SetText(string text)
		{
			if (this.descriptionLabel)
			{
				this.descriptionLabel.text = text;
			}
		}
		
		public void SetComboCounter(int combo)
		{
			// Nothing changes unless a combo label exists. Without it, currentCombo stays put and
			// OnMultiplierChanged never runs.
			if (this.currentCombo != combo && this.comboLabel)
			{
				this.currentCombo = combo;

				comboLabel.text = combo + "X";
				
				OnMultiplierChanged();
			}
		}
		
		public void SetScoreTarget(CYVATRA.Game.PlayerData player)
		{
			this.player = player;
		}
		
		protected virtual void OnMultiplierChanged()
		{
		}
		
		private void UpdatePointsLabel(int p)
		{
			if (this.pointsLabel)
			{
				this.pointsLabel.text = "+" + p.IntToStringCulture();
			}
		}
		
		protected virtual void OnReturnedToPool()
		{
			if (countUpCoroutine != null)
			{
				countUpCoroutine.KillCoroutine();
				countUpCoroutine = null;
			}

			if (this.descriptionLabel)
			{
				this.descriptionLabel.text = string.Empty; 
			}

			if (this.comboLabel)
			{
				this.comboLabel.text = string.Empty; 
			}
			
			if (this.pointsLabel)
			{
				this.pointsLabel.text = string.Empty; 
			}
			
			// Resets state so a reused instance starts with empty labels and zero counters.
			// Setting points to 0 also makes the next SetPoints count up from zero.
			dismiss = false;
			
			currentCombo = 0;
			points = 0;
		}
	} 
	
	[AddComponentMenu("CYVATRA/UI/ScoreMessageCYVATRA"), RequireComponent(typeof(UIAudioSource))]
	public class ScoreMessageCYVATRA : ScoreMessage
	{
		[SerializeField] private UISprite multiplierFill;
		[SerializeField] private UISprite multiplierBackground;
		[SerializeField] private Transform coinTransform;
		
		[SerializeField] protected float time = 2.0F;
		[SerializeField] private bool usePitch = true;
		
		private Vector3 startScale;
		private Vector3 multiplierStartScale;
		
		private float pitch = 1;
		
		protected override void Awake ()
		{
			base.Awake();
			
			this.startScale = this.transform.localScale;
			
			if (this.comboLabel)
			{
				this.multiplierStartScale = this.comboLabel.transform.localScale;
				this.comboLabel.alpha = 1; 
			}
			
			if (this.pointsLabel)
			{
				this.pointsLabel.alpha = 1; 
			}
		}
		
		protected override void OnEnable ()
		{
			base.OnEnable();
			
			pitch = 1;
			
			NGUITools.SetActive(this.multiplierBackground.gameObject, true); 
		}
		
		private void OnDestroy()
		{
			KillAllTweens();
		}
		
		public override void Update ()
		{
			base.Update();
			
			// Until SetScoreTarget has been called, this logs an error every frame and skips the
			// fill update.
			if (this.player == null)
			{
				Debug.LogError("No player set for message!");
				
				return;
			}
			
			if (CYVATRAGame.Paused == false && dismiss == false && this.multiplierFill)
			{
				// The fill shows how much combo time is left. A cooldown of 0.3 gives a fill of
				// 0.7. The fill freezes while paused and after Dismiss.
				this.multiplierFill.fillAmount = 1 - CYVATRA.Score.ScoreManager.GetScore(this.player).ComboCooldown;
			}
		}
		
		public override void Bounce ()
		{
			Go.killAllTweensWithTarget(this.cachedTransform);
			this.cachedTransform.localScale = this.startScale;
			
			Go.to(this.cachedTransform, .5F, new GoTweenConfig().scale(.25F, true).setEaseType(GoEaseType.Punch).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
		}
		
		public override void Dismiss()
		{
			ScoreDisplay display = ScoreDisplay.GetDisplay(this.player);
			
			if (display != null)
			{
				UIAnchor anchor = this.GetComponent<UIAnchor>();
				
				if (anchor)
				{
					anchor.enabled = false;
				}
				
				// Without a player display, the base Dismiss returns the object to the pool at
				// once. The anchor is disabled so it cannot pull the message back while it moves.
				Vector3 targetPos = display.Coin.position;
				
				if (this.coinTransform)
				{
					// Subtracting the child coin's offset makes the message's own coin, not its
					// pivot, land on the display's coin.
					targetPos = targetPos - (this.coinTransform.position - this.transform.position);
				}
				
				// The move takes half of time, and its completion calls SpawnEffect, which pools
				// this object. The scale-down tween is set for the full time, so it is still
				// running when the object goes back to the pool.
				Go.to(this.cachedTransform, this.time * 0.5f, new GoTweenConfig().position(targetPos, false).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).onComplete(delegate(AbstractGoTween goTween) {
					this.SpawnEffect(); 
				}));
				
				Go.to(this.cachedTransform, this.time, new GoTweenConfig().scale(Vector3.one * 0.75f, false));

				this.multiplierFill.fillAmount = 0;
				
				// This flag stops Update from refilling the cooldown bar while the message flies
				// away.
				this.dismiss = true;
				
				if (this.descriptionLabel != null)
				{
					Go.killAllTweensWithTarget(this.descriptionLabel);
					Go.to(this.descriptionLabel, .1F, new GoTweenConfig().floatProp("alpha", 0, false).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
				}
				
				if (this.comboLabel != null)
				{
					Go.killAllTweensWithTarget(this.comboLabel);
					Go.to(this.comboLabel, .1F, new GoTweenConfig().floatProp("alpha", 0, false).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
				}
				
				if (this.pointsLabel != null)
				{
					Go.killAllTweensWithTarget(this.pointsLabel);
					Go.to(this.pointsLabel, this.time, new GoTweenConfig().floatProp("alpha", 0, false).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
				}
				
				NGUITools.SetActive(this.multiplierBackground.gameObject, false);
			}
			else
			{
				base.Dismiss();
			}
		}
		
		protected override void OnReturnedToPool ()
		{
			KillAllTweens();
			
			this.cachedTransform.localScale = this.startScale;
			
			UIAnchor anchor = this.GetComponent<UIAnchor>();
			
			if (anchor)
			{
				anchor.enabled = true;
			}
			
			base.OnReturnedToPool ();
		}
		
		protected override void OnMultiplierChanged ()
		{
			float sfxVolume = AudioManager.GetVolume(AudioManager.sfxCategoryId, true);
			
			if (sfxVolume > 0)
			{
				AudioObjectComponent o = AudioManager.Play("Gaming-Tricks button");
				
				if (usePitch)
				{
					// The pitch compounds with each combo change and resets to 1 in OnEnable. The
					// third change plays at 1.1³ ≈ 1.331.
					this.pitch = this.pitch * 1.1F;
					
					o.Pitch = this.pitch;
				}
			}
			
			if (this.multiplierFill)
			{
				this.multiplierFill.fillAmount = 1;
			}
			
			if (currentCombo >= 2)
			{
				Go.killAllTweensWithTarget(this.comboLabel.cachedTransform);
				this.comboLabel.cachedTransform.localScale = this.multiplierStartScale * 1.1F;
				
				// The combo label pulses between 1.1 and 1.3 times its start scale without end.
				// Each leg lasts 0.5 / combo seconds, so combo 4 gives 0.125 s. Combos below 2
				// kill the pulse and restore the start scale.
				Go.to(this.comboLabel.cachedTransform, .5F / (float)this.currentCombo, new GoTweenConfig().scale(this.multiplierStartScale * 1.3F, false)
                .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)
                .setIterations(-1, GoLoopType.PingPong)
                );
			}
			else
			{
				Go.killAllTweensWithTarget(this.comboLabel.cachedTransform);
				
				this.comboLabel.cachedTransform.localScale = this.multiplierStartScale;
			}
		}
		
		private void KillAllTweens()
		{
			Go.killAllTweensWithTarget(this.cachedTransform);
			
			if (this.descriptionLabel)
			{
				Go.killAllTweensWithTarget(this.descriptionLabel);
				this.descriptionLabel.alpha = 1; 
			}
			
			if (this.pointsLabel)
			{
				Go.killAllTweensWithTarget(this.pointsLabel);
				this.pointsLabel.alpha = 1; 
			}
			
			if (this.multiplierFill)
			{
				Go.killAllTweensWithTarget(this.multiplierFill);
				this.multiplierFill.alpha = 1; 
			}
			
			// This restores the alpha and scale that Dismiss and OnMultiplierChanged tween away,
			// so a pooled instance comes back fully visible.
			if (this.comboLabel)
			{
				Go.killAllTweensWithTarget(this.comboLabel.cachedTransform);
				Go.killAllTweensWithTarget(this.comboLabel);
				this.comboLabel.cachedTransform.localScale = this.multiplierStartScale;
				this.comboLabel.alpha = 1; 
				this.multiplierFill.fillAmount = 1;
			}
		}
		
		private void SpawnEffect()
		{
			ScoreDisplay display = ScoreDisplay.GetDisplay(this.player);
			
			if (display)
			{
				display.ShowEffect();
			}
			
			// The whole GameObject goes back to the pool here. This is how every fly-to-coin
			// Dismiss ends.
			elbeRo.Pooling.GameObjectPool.ReturnToPool(this.gameObject);
		}
	} 
}
