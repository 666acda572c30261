/*
 * Restores full saturation whenever the item is enabled, and opens the LevelEditorCreate menu on
 * click.
 */
using UnityEngine;
using CYVATRA.UI;
using elbeRo.General;
using elbeRo.Singleton;
using elbeRo.UI.Window;

public class UILevelEditorItem : CachedMonoBehaviour 
{
	protected override void OnEnable()
	{
		base.OnEnable();

		this.cachedGameObject.SetSaturation(1f);
	}

	public void OnClick()
	{
		MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("LevelEditorCreate");
	}
}
