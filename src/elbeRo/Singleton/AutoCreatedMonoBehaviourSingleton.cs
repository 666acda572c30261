using UnityEngine;
using elbeRo.General;

namespace elbeRo.Singleton
{
	/// <summary>
	/// Singleton that creates its own object on first access when none is in the scene. The
	/// object survives scene loads. Nothing is created while the application shuts down.
	/// </summary>
	public abstract class AutoCreatedMonoBehaviourSingleton<T> : MonoBehaviourSingleton<T> where T : MonoBehaviour
	{
		public new static T Instance
		{
			get
			{
				if(!instance)
				{
					instance = FindObjectOfType<T>();
					if(!instance && !CachedMonoBehaviour.IsApplicationShuttingDown)
					{
						GameObject go = new GameObject(typeof(T).Name);
						DontDestroyOnLoad(go);
						instance = go.AddComponent<T>();
					}
				}
				return instance;
			}
		}
	}
}
