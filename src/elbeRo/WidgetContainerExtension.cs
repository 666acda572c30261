using UnityEngine;
using elbeRo.Pooling;

namespace elbeRo {
	public static class WidgetContainerExtension {
		public static void ClearItems<T>(this UIWidgetContainer container, bool includeInactive = false)
			where T : Component {
			// Unity also matches T on the container's own object, so that object is skipped
			// below.
			var itemComponents = container.GetComponentsInChildren<T>(includeInactive);
			for(var i = 0; i < itemComponents.Length; i++) {
				var itemComponent = itemComponents[i];
				if(itemComponent.gameObject == container.gameObject) {
					continue;
				}
				GameObjectPool.ReturnToPool(itemComponent.gameObject);
			}
		}
	}
}
