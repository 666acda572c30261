/*
 * Shows an audience popup with a message, a signed count and an image. After two seconds it flies
 * to the audience bar's image, or the bar itself, while shrinking and fading. It then invokes
 * OnCompleted with param and destroys itself. It attaches to the current HUD menu in Awake, so a
 * HUD must exist by then. Without a bar, it is destroyed at the two-second mark.
 */
using System;
using UnityEngine;

using elbeRo;
using elbeRo.Extensions;
using elbeRo.Localization;
using elbeRo.Legacy.NGUIExtensions.Extension;

using CYVATRA.UI.Menu;


namespace CYVATRA.UI
{
	[Obsolete("Not used anymore")]
	public sealed class UIAudiencePopup : elbeRo.Legacy.NGUIExtensions.UI.UIBase
	{
		public int Count
		{
			get;
			private set;
		}

		[SerializeField] private UILabel messageLabel;
		[SerializeField] private UILabel countLabel;
		[SerializeField] private UISprite image;
		[SerializeField] private float time;
		
		[SerializeField] private object param;
		
		public Action<UIAudiencePopup, object> OnCompleted;
		
		protected override void Awake ()
		{
			base.Awake ();

			this.AttachToMenu (AbstractHUDMenu.CurrentHUD.name);
		}

		private Transform target;

		void Start()
		{
			UIAudienceBar audienceBar = (UIAudienceBar)FindObjectOfType(typeof(UIAudienceBar));

			if (audienceBar)
			{
				this.target = audienceBar.transform; 

				if (audienceBar.Image != null)
				{
					this.target = audienceBar.Image.transform; 
				}
			}
			
			iTween.PunchScale (gameObject, Vector3.one, 0.5f);
			
			elbeRo.General.Coroutine.WaitForSeconds(2.0F, Dismiss); 
		}
		
		private void Dismiss()
		{
			if (this.target != null)
			{
				// iTween invokes OnCompletedTween by name when the move ends. Move, scale and
				// fades all share time, so they finish together.
				iTween.MoveTo (gameObject, iTween.Hash ("position", this.target.position, "easetype", iTween.EaseType.linear, "time", this.time, "oncomplete", "OnCompletedTween"));	
				iTween.ScaleTo (gameObject, this.cachedTransform.localScale * 0.75f, this.time);
				
				TweenColor.Begin(this.messageLabel.gameObject, this.time, new Color(this.messageLabel.color.r, this.messageLabel.color.g, this.messageLabel.color.b, 0.0f));
				TweenColor.Begin(this.countLabel.gameObject, this.time, new Color(this.countLabel.color.r, this.countLabel.color.g, this.countLabel.color.b, 0.0f));
				TweenColor.Begin(this.image.gameObject, this.time, new Color(this.image.color.r, this.image.color.g, this.image.color.b, 0.0f));
			}
			else
			{
				GameObject.Destroy(gameObject);
			}
		}
		
		public void SetAudienceCount(int count)
		{
			Count = count; 
			
			// Positive counts show yellow with a plus sign, so 5 shows "+5". Zero and negatives
			// show red without one, so -3 shows "-3" and 0 shows "0".
			this.countLabel.color = (count <= 0 ? Color.red : Color.yellow);
			this.countLabel.text = (count <= 0 ? string.Empty : "+") + count;
			
			this.messageLabel.color = (count <= 0 ? Color.red : Color.yellow);
		}
		
		public void SetText(string str)
		{
			// The argument is a localization key, not display text.
			string line = Localizer.Get(str);
			
			this.messageLabel.text = line;
		}
		
		private void OnCompletedTween()
		{
			if (OnCompleted != null)
			{
				OnCompleted.Invoke(this, param);
			}
			
			Destroy(gameObject);
		}
	}
}
