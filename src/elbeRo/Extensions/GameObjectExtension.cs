using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace elbeRo.Extensions
{
	public static class GameObjectExtension
	{
		/// <summary>
		/// Active in the hierarchy; false for a missing or destroyed object.
		/// </summary>
		public static bool IsActive(this GameObject go)
		{
			return go && go.activeInHierarchy;
		}

		/// <summary>
		/// Sets the object active or inactive; its active children hear of it through their
		/// OnEnable/OnDisable.
		/// </summary>
		public static void SetActiveAndNotifyChildren(this GameObject go, bool active)
		{
			go.SetActive(active);
		}

		public static void SetLayer(this GameObject go, int layer, bool includeChildren = false)
		{
			go.layer = layer;
			if(includeChildren)
			{
				foreach(Transform child in go.transform)
				{
					child.gameObject.SetLayer(layer, true);
				}
			}
		}

		public static void EnableColliders(this GameObject go, bool enable)
		{
			foreach(Collider collider in go.GetComponentsInChildren<Collider>(true))
			{
				collider.enabled = enable;
			}
		}

		/// <summary>
		/// The child (at any depth) with that name, searched breadth first; null when there is none.
		/// </summary>
		public static Transform FindDeepChild(this Transform parent, string name)
		{
			Queue<Transform> queue = new Queue<Transform>();
			queue.Enqueue(parent);
			while(queue.Count > 0)
			{
				Transform current = queue.Dequeue();
				foreach(Transform child in current)
				{
					if(child.name == name)
					{
						return child;
					}
					queue.Enqueue(child);
				}
			}
			return null;
		}

		/// <summary>
		/// Starts or stops emitting; particles already out live on.
		/// </summary>
		public static void EnableEmission(this ParticleSystem particleSystem, bool enable)
		{
			if(enable)
			{
				if(!particleSystem.isPlaying)
				{
					particleSystem.Play();
				}
			}
			else
			{
				particleSystem.Stop();
			}
		}

		/// <summary>
		/// Destroys the object (at the end of the frame).
		/// </summary>
		public static void Destroy(this GameObject go)
		{
			Object.Destroy(go);
		}

		/// <summary>
		/// Removes the direct children carrying a T: pooled ones go back to their pool, the others
		/// are destroyed.
		/// </summary>
		public static void ClearChildren<T>(this GameObject go) where T : Component
		{
			List<GameObject> children = new List<GameObject>();
			foreach(Transform child in go.transform)
			{
				if(child.GetComponent<T>())
				{
					children.Add(child.gameObject);
				}
			}
			foreach(GameObject child in children)
			{
				if(!elbeRo.Pooling.GameObjectPool.ReturnToPool(child))
				{
					Object.Destroy(child);
				}
			}
		}

		/// <summary>
		/// Fills the list with the active children of the transform.
		/// </summary>
		public static void GetActivateChilds(this RectTransform parent, IList<RectTransform> activeChilds)
		{
			foreach(Transform child in parent)
			{
				RectTransform rectChild = child as RectTransform;
				if(rectChild && child.gameObject.activeSelf)
				{
					activeChilds.Add(rectChild);
				}
			}
		}

		/// <summary>
		/// Of the given children, the one nearest to the centre of the scroll view.
		/// </summary>
		public static RectTransform GetClosestTransform(this ScrollRect scrollRect, IList<RectTransform> children)
		{
			RectTransform viewport = scrollRect.viewport ? scrollRect.viewport : (RectTransform)scrollRect.transform;
			Vector3 center = viewport.position;
			RectTransform closest = null;
			float closestDistance = float.MaxValue;
			foreach(RectTransform child in children)
			{
				float distance = (child.position - center).sqrMagnitude;
				if(distance < closestDistance)
				{
					closestDistance = distance;
					closest = child;
				}
			}
			return closest;
		}
	}
}
