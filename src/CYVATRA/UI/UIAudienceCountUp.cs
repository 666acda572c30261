/*
 * Pops up a short label over a world target, shown through Show. The label scales in, waits, then
 * scales out. Update places it each frame at the target plus a vertical offset. GamePauseEvent
 * pauses and resumes both tweens and the pending wait, so the popup freezes with the game. After
 * the scale-out, the target is cleared and position tracking stops.
 */
using UnityEngine;
using System.Collections;

using elbeRo;

using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Legacy.NGUIExtensions.UI;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;


namespace CYVATRA.UI
{
	[AddComponentMenu("CYVATRA/UI/UIAudienceCountUp")]
	public sealed class UIAudienceCountUp : elbeRo.Legacy.NGUIExtensions.UI.UIBase
	{
		[SerializeField] private UILabel label;
		[SerializeField] private float tweenInTime = 0.5F;
		[SerializeField] private float displayTime = 1F;
		[SerializeField] private float tweenOutTime = 0.5F;
		[SerializeField] private float offset;
		
		Vector3 offsetVector3;
		
		private elbeRo.General.Coroutine tweenOutCoroutine;
		
		private GoTween tweenIn;
		private GoTween tweenOut;
		
		protected override void Awake ()
		{
			base.Awake ();
			
			this.offsetVector3 = Vector3.up * this.offset;
		}
		
		protected override void OnEnable ()
		{
			base.OnEnable ();
			
			EventSystem.Instance.AddListener<GamePauseEvent>(HandlePauseGameEvent);
		}
		
		protected override void OnDisable ()
		{
			EventSystem.Instance.RemoveListener<GamePauseEvent>(HandlePauseGameEvent);
			
			base.OnDisable ();
		}
		
		private void OnDestroy()
		{
			Go.killAllTweensWithTarget(this.cachedTransform);
			
			if (this.tweenOutCoroutine != null)
			{
				this.tweenOutCoroutine.KillCoroutine();
			}
		}

		public Transform target
		{
			get;
			set;
		}

		private void Update()
		{
			if (this.target)
			{
				// The offset is built once in Awake. Changing the offset field later has no effect
				// on the vector.
				this.WorldToViewport(target.position + offsetVector3);
			}
		}
		
		private void HandlePauseGameEvent(GamePauseEvent ev)
		{
			if (ev.Paused)
			{
				if (this.tweenIn != null)
				{
					this.tweenIn.pause(); 
				}
				
				if (this.tweenOut != null)
				{
					this.tweenOut.pause(); 
				}
				
				if (this.tweenOutCoroutine != null)
				{
					this.tweenOutCoroutine.Pause(); 
				}
			}
			else
			{
				if (this.tweenIn != null)
				{
					this.tweenIn.play(); 
				}
				
				if (this.tweenOut != null)
				{
					this.tweenOut.play(); 
				}
				
				if (this.tweenOutCoroutine != null)
				{
					this.tweenOutCoroutine.Continue();  
				}
			}
		}
		
		
		public void Show(string text, Color color)
		{
			if (this.label)
			{
				this.label.color = color;
				this.label.text = text;
				
				TweenIn();
			}
		}
		
		private void TweenIn()
		{
			if (this.tweenOutCoroutine != null)
			{
				this.tweenOutCoroutine.KillCoroutine();
			}
			
			Go.killAllTweensWithTarget(this.cachedTransform);
			
			tweenIn = Go.to(this.cachedTransform, this.tweenInTime, new GoTweenConfig()
                .scale(Vector3.one).setEaseType(GoEaseType.BackOut)
                .onComplete(
					delegate(AbstractGoTween goTween) {
						tweenIn = null;
					})
				);

			// The wait starts with the scale-in, not after it. With the defaults, the shrink
			// begins at 1 s and ends at 1.5 s. Calling Show again kills the pending wait and the
			// transform's tweens, which restarts the cycle.
			this.tweenOutCoroutine = elbeRo.General.Coroutine.Create(this.WaitAndTweenOut(this.displayTime));
		}
		
		private IEnumerator WaitAndTweenOut(float delay)
		{
			yield return new WaitForSeconds(delay);
			
			Go.killAllTweensWithTarget(this.cachedTransform);
			
			// Scaling to 0.0001 rather than zero keeps the transform scale non-zero.
			this.tweenOut = Go.to(this.cachedTransform, this.tweenOutTime, new GoTweenConfig().scale(Vector3.one * 0.0001f, false)
			                      .setEaseType(GoEaseType.BackIn)
			                      .onComplete(
				delegate(AbstractGoTween goTween) {
						this.tweenOut = null;
						this.target = null;
				}
				)
			);
		}
	}
}
