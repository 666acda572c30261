/*
 * Unity component that hosts a single ShowRuntime. Initialize creates and starts the runtime,
 * Update advances it each frame, and OnDestroy disposes it unless the application is shutting
 * down.
 */
namespace CYVATRA.Show
{
	using UnityEngine;

	using CYVATRA.Level;
	using elbeRo.General;

	[AddComponentMenu("")]
	public class ShowRuntimeBehaviour : CachedMonoBehaviour
	{
		private ShowRuntime runtime;
		
		public ShowRuntime Runtime
		{
			get { return runtime; }
		}

		public ShowRuntime Initialize(ShowSettings showSettings, PlayableLevelController target)
		{
			runtime = new ShowRuntime(showSettings, target);
			runtime.Start();

			return runtime;
		}

		private void OnDestroy()
		{
			if(IsApplicationShuttingDown == false && runtime != null)
			{
				runtime.Dispose();
			}
		}


		private void Update()
		{
			// Until Initialize has run there is no runtime, so frames do nothing.
			if (runtime != null)
			{
				runtime.Update();
			} 
		}
	}
}
