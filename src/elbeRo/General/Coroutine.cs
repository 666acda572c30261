using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using elbeRo.StateMachine;

namespace elbeRo.General
{
	/// <summary>
	/// A coroutine job that runs without an owning component: it can be paused, continued and
	/// killed, tells when it is done (OnJobComplete, with wasKilled), and when bound to a state
	/// machine runtime it waits while that runtime is paused and ends when the runtime stops.
	/// </summary>
	public class Coroutine : IPausable
	{
		public delegate void JobCompleteHandler(bool wasKilled);

		public delegate void ArgCallback(Coroutine coroutine);

		public event JobCompleteHandler OnJobComplete;

		private readonly IEnumerator routine;
		private readonly IStateMachineRuntime runtime;
		private UnityEngine.Coroutine handle;
		private bool killed;

		public bool IsRunning { get; private set; }

		public bool IsPaused { get; private set; }

		private Coroutine(IEnumerator routine, IStateMachineRuntime runtime)
		{
			this.routine = routine;
			this.runtime = runtime;
		}

		/// <summary>
		/// Creates a job for the routine. With overwriteOldCoroutine it starts at once; otherwise it
		/// waits for Start(), so handlers can be attached before the first step runs.
		/// </summary>
		public static Coroutine Create(IEnumerator routine, bool overwriteOldCoroutine = true, IStateMachineRuntime runtime = null)
		{
			Coroutine coroutine = new Coroutine(routine, runtime);
			if(overwriteOldCoroutine)
			{
				coroutine.Start();
			}
			return coroutine;
		}

		/// <summary>
		/// Calls onComplete after the given (scaled) time.
		/// </summary>
		public static Coroutine WaitForSeconds(float seconds, Action onComplete)
		{
			return Create(WaitForSecondsRoutine(seconds, onComplete));
		}

		/// <summary>
		/// Calls onComplete on the first frame the condition is false.
		/// </summary>
		public static Coroutine WaitWhile(Func<bool> condition, Action onComplete)
		{
			return Create(WaitWhileRoutine(condition, onComplete));
		}

		/// <summary>
		/// Starts the job; does nothing when it already runs or was killed.
		/// </summary>
		public void Start()
		{
			if(IsRunning || killed)
			{
				return;
			}
			IsRunning = true;
			handle = Runner.Get().StartCoroutine(Run());
		}

		public bool Pause()
		{
			if(!IsRunning || IsPaused)
			{
				return false;
			}
			IsPaused = true;
			return true;
		}

		public bool Continue()
		{
			if(!IsPaused)
			{
				return false;
			}
			IsPaused = false;
			return true;
		}

		/// <summary>
		/// A job reference tests true when it is set.
		/// </summary>
		public static implicit operator bool(Coroutine coroutine)
		{
			return coroutine != null;
		}

		/// <summary>
		/// Stops the job where it is; OnJobComplete gets wasKilled = true, then onKilled is called.
		/// </summary>
		public void KillCoroutine(ArgCallback onKilled = null)
		{
			if(IsRunning)
			{
				killed = true;
				IsRunning = false;
				if(handle != null && Runner.Exists)
				{
					Runner.Get().StopCoroutine(handle);
				}
				Complete(true);
			}
			if(onKilled != null)
			{
				onKilled(this);
			}
		}

		private IEnumerator Run()
		{
			while(!killed)
			{
				if(runtime != null && !runtime.IsRunning)
				{
					break;
				}
				if(IsPaused || (runtime != null && runtime.IsPaused))
				{
					yield return null;
					continue;
				}
				if(!routine.MoveNext())
				{
					break;
				}

				Coroutine job = routine.Current as Coroutine;
				UnityEngine.WaitForSeconds wait = routine.Current as UnityEngine.WaitForSeconds;
				if(job != null)
				{
					while(job.IsRunning)
					{
						yield return null;
					}
				}
				else if(wait != null)
				{
					// The wait is counted here, so that it stops counting while the job is paused.
					for(float left = GetSeconds(wait); left > 0.0f && !killed; )
					{
						yield return null;
						if(!IsPaused && (runtime == null || !runtime.IsPaused))
						{
							left -= Time.deltaTime;
						}
					}
				}
				else
				{
					yield return routine.Current;
				}
			}

			if(!killed)
			{
				IsRunning = false;
				Complete(false);
			}
		}

		/// <summary>
		/// The engine keeps the time of a WaitForSeconds to itself; it is its only float field.
		/// </summary>
		private static float GetSeconds(UnityEngine.WaitForSeconds wait)
		{
			foreach(FieldInfo field in typeof(UnityEngine.WaitForSeconds).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if(field.FieldType == typeof(float))
				{
					return (float)field.GetValue(wait);
				}
			}
			return 0.0f;
		}

		private void Complete(bool wasKilled)
		{
			if(OnJobComplete != null)
			{
				OnJobComplete(wasKilled);
			}
		}

		private static IEnumerator WaitForSecondsRoutine(float seconds, Action onComplete)
		{
			yield return new UnityEngine.WaitForSeconds(seconds);
			if(onComplete != null)
			{
				onComplete();
			}
		}

		private static IEnumerator WaitWhileRoutine(Func<bool> condition, Action onComplete)
		{
			while(condition())
			{
				yield return null;
			}
			if(onComplete != null)
			{
				onComplete();
			}
		}

		/// <summary>
		/// The hidden object all jobs run on; it survives scene loads.
		/// </summary>
		internal sealed class Runner : MonoBehaviour
		{
			private static Runner instance;

			public static bool Exists
			{
				get { return instance; }
			}

			public static Runner Get()
			{
				if(!instance)
				{
					GameObject go = new GameObject("Coroutines");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<Runner>();
				}
				return instance;
			}
		}
	}
}
