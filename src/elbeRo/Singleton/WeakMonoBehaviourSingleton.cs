namespace elbeRo.Singleton
{
	/// <summary>
	/// Scene-scoped singleton: Instance is only the object that registered itself in Awake, and is
	/// null again once that object is destroyed (for example when its scene is unloaded). It never
	/// searches or creates.
	/// </summary>
	public abstract class WeakMonoBehaviourSingleton<T> : MonoBehaviourSingleton<T> where T : UnityEngine.MonoBehaviour
	{
		public new static T Instance
		{
			get { return instance ? instance : null; }
		}
	}
}
