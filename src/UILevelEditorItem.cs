using UnityEngine;

public class UILevelEditorItem : CachedMonoBehaviour 
{
	protected override void OnEnable()
	{
		base.OnEnable();

		// Resets saturation on each enable.
		this.cachedGameObject.SetSaturation(1f);
	}

	public void OnClick()
	{
		MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("LevelEditorCreate");
	}
}
