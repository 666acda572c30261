using UnityEngine;
using elbeRo.General;

namespace elbeRo.Singleton
{
	/// <summary>
	/// Component singleton: the instance registers itself in Awake; until then Instance looks it
	/// up in the loaded scenes. Subclasses hook in through OnAwake and OnStart.
	/// </summary>
	public abstract class MonoBehaviourSingleton<T> : CachedMonoBehaviour, ISingleton where T : MonoBehaviour
	{
		protected static T instance;

		public static T Instance
		{
			get
			{
				if(!instance)
				{
					instance = FindObjectOfType<T>();
				}
				return instance;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			if(instance && instance != this)
			{
				Debug.LogWarning("Second instance of singleton " + typeof(T).Name + " on " + name, this);
			}
			else
			{
				instance = this as T;
			}

			OnAwake();
		}

		protected virtual void Start()
		{
			OnStart();
		}

		protected virtual void OnAwake()
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnDestroy()
		{
			if(instance == this)
			{
				instance = null;
			}
		}
	}
}
