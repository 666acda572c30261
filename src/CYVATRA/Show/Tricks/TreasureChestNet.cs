using UnityEngine;

namespace CYVATRA.Show.Tricks
{
	/// <summary>
	/// Marks a net around a treasure chest that is removed when the chest is opened
	/// </summary>
	public sealed class TreasureChestNet : elbeRo.General.CachedMonoBehaviour
	{
	}
}
