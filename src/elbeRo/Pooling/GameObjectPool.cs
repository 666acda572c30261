using System.Collections.Generic;
using UnityEngine;

namespace elbeRo.Pooling
{
	/// <summary>
	/// Pool of prefab instances: Instantiate reuses an instance given back with ReturnToPool before
	/// it clones the prefab again. Instances come back placed like a fresh clone (the prefab's local
	/// pose under the parent, then the given world position, rotation and scale) and with the
	/// prefab's active state; on return their components get an OnReturnedToPool message.
	/// </summary>
	public static class GameObjectPool
	{
		private static readonly Dictionary<GameObject, Stack<GameObject>> freeInstances = new Dictionary<GameObject, Stack<GameObject>>();
		private static readonly Dictionary<GameObject, GameObject> prefabOfInstance = new Dictionary<GameObject, GameObject>();
		private static readonly HashSet<GameObject> pooled = new HashSet<GameObject>();
		private static Transform poolRoot;

		public static GameObject Instantiate(GameObject prefab, Transform parent = null, Vector3? position = null, Quaternion? rotation = null, Vector3? scaleTo = null)
		{
			if(!prefab)
			{
				return null;
			}

			GameObject instance = null;
			Stack<GameObject> stack;
			if(freeInstances.TryGetValue(prefab, out stack))
			{
				while(!instance && stack.Count > 0)
				{
					instance = stack.Pop();
					pooled.Remove(instance);
				}
			}
			if(!instance)
			{
				instance = Object.Instantiate(prefab);
				instance.name = prefab.name;
				prefabOfInstance[instance] = prefab;
			}

			Transform t = instance.transform;
			Transform source = prefab.transform;
			t.SetParent(parent, false);
			t.localPosition = source.localPosition;
			t.localRotation = source.localRotation;
			t.localScale = source.localScale;
			if(position.HasValue)
			{
				t.position = position.Value;
			}
			if(rotation.HasValue)
			{
				t.rotation = rotation.Value;
			}
			if(scaleTo.HasValue)
			{
				t.localScale = scaleTo.Value;
			}
			instance.SetActive(prefab.activeSelf);
			return instance;
		}

		/// <summary>
		/// Instantiates the prefab at the given Resources path.
		/// </summary>
		public static GameObject Instantiate(string prefabPath, Transform parent = null, Vector3? position = null, Quaternion? rotation = null, Vector3? scaleTo = null)
		{
			GameObject prefab = Resources.Load<GameObject>(prefabPath);
			if(!prefab)
			{
				Debug.LogWarning("GameObjectPool: no prefab at Resources/" + prefabPath);
				return null;
			}
			return Instantiate(prefab, parent, position, rotation, scaleTo);
		}

		/// <summary>
		/// Deactivates an instance made by this pool and keeps it for reuse. Returns false (and
		/// leaves the object alone) when the object did not come from the pool.
		/// </summary>
		public static bool ReturnToPool(GameObject instance)
		{
			GameObject prefab;
			if(!instance || !prefabOfInstance.TryGetValue(instance, out prefab))
			{
				return false;
			}
			if(pooled.Add(instance))
			{
				// Components clear their state for reuse in an OnReturnedToPool message.
				instance.BroadcastMessage("OnReturnedToPool", SendMessageOptions.DontRequireReceiver);
				instance.SetActive(false);
				instance.transform.SetParent(PoolRoot, false);

				Stack<GameObject> stack;
				if(!freeInstances.TryGetValue(prefab, out stack))
				{
					stack = new Stack<GameObject>();
					freeInstances.Add(prefab, stack);
				}
				stack.Push(instance);
			}
			return true;
		}

		/// <summary>
		/// Called before a scene is loaded: the kept instances and the prefabs of the old scene go
		/// away, so the pool is emptied.
		/// </summary>
		public static void PreSceneLoad()
		{
			foreach(GameObject instance in pooled)
			{
				if(instance)
				{
					Object.Destroy(instance);
				}
			}
			pooled.Clear();
			freeInstances.Clear();
			prefabOfInstance.Clear();
		}

		private static Transform PoolRoot
		{
			get
			{
				if(!poolRoot)
				{
					poolRoot = new GameObject("GameObjectPool").transform;
				}
				return poolRoot;
			}
		}
	}
}
