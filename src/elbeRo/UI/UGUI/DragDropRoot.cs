/*
 * Its singleton Instance is where DragDropItem reparents dragged items.
 */
namespace elbeRo.UI.UGUI {
	using elbeRo.Singleton;
	using UnityEngine;

	[AddComponentMenu("elbeRo/UI/UGUI/UGUI: Drag Drop Root")]
	public class DragDropRoot : WeakMonoBehaviourSingleton<DragDropRoot> {
	}
}
