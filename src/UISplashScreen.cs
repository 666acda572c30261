using UnityEngine;
using elbeRo.UI.Window;
using CYVATRA.UI.Menu;

/// <summary>
/// NGUI-era splash menu: shown for duration seconds each time it is enabled, then nextMenu is
/// activated. Without a next menu the splash stays up.
/// </summary>
[AddComponentMenu("CYVATRA/UI/UISplashScreen")]
public class UISplashScreen : UIMDSMenu
{
	[SerializeField]
	private float duration = 3.0f;

	public UIMDSMenu nextMenu;

	private elbeRo.General.Coroutine finishCoroutine;

	protected override void OnEnable()
	{
		base.OnEnable();
		finishCoroutine = elbeRo.General.Coroutine.WaitForSeconds(duration, FinishSplashScreen);
	}

	protected override void OnDisable()
	{
		StopTimer();
		base.OnDisable();
	}

	private void FinishSplashScreen()
	{
		StopTimer();
		if (nextMenu)
		{
			MenuManager.Instance.ActivateMenu(nextMenu.name);
		}
		else
		{
			Debug.LogWarning("UISplashScreen: no next menu set, the splash screen stays up.");
		}
	}

	private void StopTimer()
	{
		if (finishCoroutine != null)
		{
			finishCoroutine.KillCoroutine();
			finishCoroutine = null;
		}
	}
}
