/*
 * Uses the CYVATRA score message as a treasure popup. StartDismissTimer waits time seconds and
 * then runs the fly-to-coin Dismiss. Clear cancels that wait.
 */
using UnityEngine;

using System.Collections;

using elbeRo;

namespace CYVATRA.UI.Score
{
	public sealed class TreasureMessage : ScoreMessageCYVATRA
	{
		private elbeRo.General.Coroutine dismissTimerCoroutine;
		
		public void StartDismissTimer()
		{
			this.dismissTimerCoroutine = elbeRo.General.Coroutine.Create(WaitAndDismiss(this.time));
		}
		
		private IEnumerator WaitAndDismiss(float delay)
		{
			yield return new WaitForSeconds(delay);
			
			Dismiss();
		}
		
		public void Clear()
		{
			if (this.dismissTimerCoroutine != null)
			{
				this.dismissTimerCoroutine.KillCoroutine();
			}

			// Unlike Dismiss, Clear destroys the object instead of returning it to the pool.
			GameObject.Destroy(this.gameObject);
		}
	}
}
