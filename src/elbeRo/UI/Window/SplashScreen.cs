using UnityEngine;
using elbeRo.Singleton;
using elbeRo.Attributes;
using System.Diagnostics;
using elbeRo.Extensions;
using elbeRo.General;

namespace elbeRo.UI.Window
{
	/// <summary>
	/// A MonoBehaviour that can be set as a SplashScreen. It will automatic delete itself after showing.
	/// Use this component be setting up the prefabs!
	/// </summary>
	[AddComponentMenu("elbeRo/UI/Window/UI: SplashScreen")]
	public class SplashScreen : Menu
	{
		[SerializeField]
		float duration = 3.0f;

		[SerializeField]
		bool destroyAfterFinish = true;

		[SerializeField]
		bool skippable;

		[SerializeField]
		[WindowField(typeof(Menu))]
		Menu nextMenu;

		[SerializeField]
		[WindowField(typeof(SplashScreen))]
		SplashScreen nextSplash;

		protected override void OnEnable()
		{
			base.OnEnable();

			StartSplash();
		}

		/// <summary>
		/// Start the splash Screen after menu was activated.
		/// </summary>
		/// <returns></returns>
		protected virtual void StartSplash()
		{
            // The timer starts on every enable, so re-showing the same splash restarts the full
            // duration.
            finishCoroutine = elbeRo.General.Coroutine.WaitForSeconds(duration, FinishSplashScreen);
		}


        elbeRo.General.Coroutine finishCoroutine;

		/// <summary>
		/// Called after the splash screen should finish.
		/// </summary>
		/// <returns></returns>
		protected virtual void FinishSplashScreen()
		{
			if (finishCoroutine != null)
            {
                finishCoroutine.KillCoroutine();
				finishCoroutine = null;
            }

			// A next splash that declines to display is skipped in favour of nextMenu.
			if(nextSplash && nextSplash.ShouldDisplaySplash)
			{
				MenuManager.Instance.ActivateMenu(nextSplash.name);
			}
			else if(nextMenu)
			{
				MenuManager.Instance.ActivateMenu(nextMenu.name);
			}
			else
			{
				// Without a target the splash stays up; there is no fallback.
				UnityEngine.Debug.LogWarning("SplashScreen: no target menu defined! Splash screen won't close");
			}
		}

		protected virtual void OnDisable()
		{
            if (finishCoroutine != null)
            {
                finishCoroutine.KillCoroutine();
                finishCoroutine = null;
            }

			// Disabling the splash, including when the menu manager switches away from it,
			// destroys it when this flag is set.
			if(destroyAfterFinish)
			{
				this.gameObject.Destroy();
			}
		}

		protected override void OnDestroy()
		{
			// Skipped during shutdown, when destroying other objects is unnecessary.
			if(CachedMonoBehaviour.IsApplicationShuttingDown == false)
			{
				// A chained splash that will never be shown is destroyed along with this one.
				if(nextSplash && nextSplash.ShouldDisplaySplash == false)
				{
					nextSplash.gameObject.Destroy();
				}
			}

			base.OnDestroy();
		}

		/// <summary>
		/// Whether or not to display this splash screen
		/// </summary>
		/// <value></value>
		public virtual bool ShouldDisplaySplash
		{
			get { return true; }
		}
	}
}
