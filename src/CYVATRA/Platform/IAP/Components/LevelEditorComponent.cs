using elbeRo.EventSystems;
using CYVATRA.Events;
using UnityEngine;

namespace CYVATRA.Platform.IAP.Components
{
	/// <summary>
	/// The item that unlocks all level editor items (IAPManager.UnlockAllEditorItemSKU).
	/// </summary>
	[AddComponentMenu("Level Editor")]
	public sealed class LevelEditorComponent : AbstractIAPItemComponent
	{
		public override void OnPurchased(bool restored)
		{
			EventSystem.Instance.SendEvent<UnlockEditorItemsBoughtEvent>();
		}
	}
}
