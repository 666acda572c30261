using UnityEngine;

namespace elbeRo.General
{
	/// <summary>
	/// MonoBehaviour base that keeps its transform and game object at hand, and knows when the
	/// application is shutting down (so OnDisable/OnDestroy can skip work on objects going away).
	/// </summary>
	public class CachedMonoBehaviour : MonoBehaviour
	{
		private Transform cachedTransformInternal;
		private GameObject cachedGameObjectInternal;

		public static bool IsApplicationShuttingDown { get; private set; }

		public Transform cachedTransform
		{
			get
			{
				if(!cachedTransformInternal)
				{
					cachedTransformInternal = transform;
				}
				return cachedTransformInternal;
			}
		}

		public GameObject cachedGameObject
		{
			get
			{
				if(!cachedGameObjectInternal)
				{
					cachedGameObjectInternal = gameObject;
				}
				return cachedGameObjectInternal;
			}
		}

		public RectTransform cachedRectTransform
		{
			get { return cachedTransform as RectTransform; }
		}

		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnApplicationQuit()
		{
			IsApplicationShuttingDown = true;
		}
	}
}
