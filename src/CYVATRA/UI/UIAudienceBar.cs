/*
 * Shows audience satisfaction, from 0 to 100, as a bar fill with a label that follows the fill
 * edge. It listens for AudienceEvent while enabled. Initialized sets the value at once. Changed
 * starts a repeating UpdateFilling that moves the bar one point per interval toward
 * Audience.Instance.Satisfaction, punching the scale and playing a sparkle while it rises.
 */
using UnityEngine;

using elbeRo;
using elbeRo.EventSystems;
using elbeRo.Legacy.NGUIExtensions.UI;

using CYVATRA.Events;
using CYVATRA.Show;


namespace CYVATRA.UI
{
	public sealed class UIAudienceBar : elbeRo.Legacy.NGUIExtensions.UI.UIBase
	{
		[SerializeField] private UISprite bar;
		[SerializeField] private UILabel label;
		[SerializeField] private UISprite image;
		[SerializeField] private ParticleSystem sparkle;
		[SerializeField] private float interval = .250F;
		
		private int satisfaction;
		private int targetValue = -1;

		public UISprite Image
		{
			get
			{
				return this.image;
			}
		}
		
		protected override void OnEnable ()
		{
			base.OnEnable();

			EventSystem.Instance.AddListener<AudienceEvent>(HandleAudienceEvent);
			
			if (Audience.Instance && Audience.Instance.Initialized)
			{
				SetAudienceValue(Audience.Instance.Satisfaction);
			}
		}

		protected override void OnDisable ()
		{
			base.OnDisable ();

			EventSystem.Instance.RemoveListener<AudienceEvent>(HandleAudienceEvent);
		}
		
		public void SetAudienceValue(int amount)
		{
			satisfaction = amount; 

			// Amount maps linearly to fill, so 50 gives 0.5. The label's y goes to the bar's
			// bottom edge plus that share of the bar height, so it rides the fill's top.
			float normalized = amount / 100.0F;
			this.bar.fillAmount = normalized; 
			
			if (this.label)
			{
				Vector2 vSize = this.bar.relativeSize;
				
				float size = vSize.y; 
			
				Vector3 lPos = this.label.transform.position;
				lPos.y = this.bar.cachedTransform.position.y - this.bar.pivotOffset.y + (size * normalized);
				
				this.label.cachedTransform.position = lPos; 
				
				this.label.text = amount.ToString();
			}
		}
		
		private void HandleAudienceEvent(AudienceEvent ev)
		{
			switch (ev.Type)
			{
				case AudienceEventType.Initialized:
				{
					SetAudienceValue(Audience.Instance.Satisfaction);
				}	
				break;
				
				case AudienceEventType.Changed:
				{
					// A Changed event that leaves the value the same still punches the bar as
					// feedback.
					if (satisfaction != Audience.Instance.Satisfaction)
					{
						this.targetValue = Audience.Instance.Satisfaction;

						InvokeRepeating("UpdateFilling", 0, this.interval);
					}
					else
					{
						Punch ((Audience.Instance.Satisfaction >= satisfaction));
					}
				}	
				break;
			}
		}
		
		private void UpdateFilling()
		{
			// Steps are taken from the current fill, not from the satisfaction field. A fill of
			// 0.40 with target 43 ticks to 41, 42, then 43. With target 37 it ticks to 39 and
			// clamps at 37. The Unity Mathf.Sign of 0 is 1, and the upper clamp holds such a step
			// at the target. Reaching the target stops the repeat and the sparkle.
			int sign = (int)Mathf.Sign((float)(this.targetValue - Mathf.RoundToInt(this.bar.fillAmount * 100.0F)));

			int progressValue = Mathf.RoundToInt(this.bar.fillAmount * 100.0F);
			
			progressValue += sign;
			
			if (sign < 0)
			{
				progressValue = Mathf.Clamp(progressValue, this.targetValue, progressValue);
			}
			else
			{
				progressValue = Mathf.Clamp(progressValue, 0, this.targetValue);
			}
			
			SetAudienceValue(progressValue);
			
			Punch((sign >= 0));
			
			if (this.sparkle )
			{
				this.sparkle.enableEmission = sign >= 0;
				
				if (this.sparkle.enableEmission && this.sparkle.isPlaying == false)
				{
					this.sparkle.Play();
				}
			}
			
			if (progressValue == this.targetValue)
			{
				this.targetValue = -1;

				CancelInvoke("UpdateFilling");
				
				if (this.sparkle)
				{
					this.sparkle.enableEmission = false;
				}
			}
		}
		
		private void Punch(bool increase)
		{
			iTween.PunchScale(gameObject, Vector3.one * 0.25f, 0.5f);
			
			if (this.label)
			{
				iTween.PunchScale(this.label.gameObject, Vector3.one * 0.25f, 0.5f);
			}
		}
	}
}
