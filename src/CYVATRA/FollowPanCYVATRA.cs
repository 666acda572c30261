using System;
using System.Collections.Generic;
using UnityEngine;
using elbeRo.General;

namespace CYVATRA
{
	/// <summary>
	/// Camera follow: keeps the camera on its target (with zoom and look-at), or on a fixed point.
	/// Positions are set directly; nothing is rendered.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class FollowPan : CachedMonoBehaviour
	{
		public float forcedZoom = 1f;

		public bool useLookAt;

		public Vector3 offset = new Vector3(0f, 5f, -30f);

		/// <summary>
		/// While set, the camera keeps its place (it may still look at the target).
		/// </summary>
		public bool freezePosition;

		private Camera cachedCamera;

		public Transform Target { get; protected set; }

		public Transform NextTarget { get; protected set; }

		public bool Restrict { get; set; }

		public Camera camera
		{
			get
			{
				if (!cachedCamera) cachedCamera = GetComponent<Camera>();
				return cachedCamera;
			}
		}

		/// <summary>
		/// Follows the target from now on; null stops following.
		/// </summary>
		public virtual void SetTarget(Transform target, bool? immediate = null)
		{
			Target = target;
			NextTarget = null;
			if (target && immediate == true)
			{
				cachedTransform.position = target.position + offset * forcedZoom;
			}
		}

		protected virtual void LateUpdate()
		{
			if (Target)
			{
				if (!freezePosition) cachedTransform.position = Target.position + offset * forcedZoom;
				if (useLookAt)
				{
					cachedTransform.LookAt(Target);
				}
			}
		}
	}

	/// <summary>
	/// The show camera: follows the dolphin, shows the arena's centre between tricksets and after
	/// the show, and runs the camera moves the tricks ask for.
	/// </summary>
	public class FollowPanCYVATRA : FollowPan
	{
		public enum CameraState
		{
			Follow,
			ShowCenter,
			Move
		}

		private static FollowPanCYVATRA mainInstance;

		public Vector3 centerPosition = new Vector3(0f, 10f, -60f);

		public Vector3 completePosition = new Vector3(0f, 15f, -80f);

		public static FollowPanCYVATRA main
		{
			get
			{
				if (!mainInstance)
				{
					Camera cam = Camera.main;
					mainInstance = cam ? cam.GetComponent<FollowPanCYVATRA>() : null;
					if (!mainInstance) mainInstance = FindObjectOfType<FollowPanCYVATRA>();
				}
				return mainInstance;
			}
		}

		public CameraState State { get; private set; }

		protected override void Awake()
		{
			base.Awake();
			mainInstance = this;
		}

		public override void SetTarget(Transform target, bool? immediate = null)
		{
			base.SetTarget(target, immediate);
			if (target) State = CameraState.Follow;
		}

		/// <summary>
		/// Moves over to the target within the given time, then follows it.
		/// </summary>
		public void SetTargetSmooth(Transform target, float duration = 1f)
		{
			NextTarget = target;
			State = CameraState.Move;
			if (!target)
			{
				return;
			}
			MoveTo(target.position + offset * forcedZoom, true, () =>
			{
				if (NextTarget == target)
				{
					SetTarget(target, true);
				}
			}, duration);
		}

		public GoTween MoveTo(Vector3 position, bool useTween = true, Action onComplete = null, float time = 1f)
		{
			return Tween(new GoTweenConfig().position(position), position, null, useTween, onComplete, time);
		}

		public GoTween RotateTo(Quaternion rotation, bool useTween = true, Action onComplete = null, float time = 1f)
		{
			return Tween(new GoTweenConfig().rotation(rotation), null, rotation, useTween, onComplete, time);
		}

		/// <summary>
		/// Runs the given camera tweens together; onComplete follows when all have finished.
		/// </summary>
		public void FlowTween(Action onComplete, params GoTween[] tweens)
		{
			List<GoTween> running = new List<GoTween>();
			if (tweens != null)
			{
				foreach (GoTween t in tweens)
				{
					if (t != null && t.state != GoTweenState.Complete) running.Add(t);
				}
			}
			if (running.Count == 0)
			{
				if (onComplete != null) onComplete();
				return;
			}
			elbeRo.General.Coroutine.WaitWhile(() => running.Exists((t) => t.state != GoTweenState.Complete && t.state != GoTweenState.Destroyed), onComplete);
		}

		public void ShowCenter(Action onComplete = null)
		{
			Target = null;
			NextTarget = null;
			State = CameraState.ShowCenter;
			MoveTo(centerPosition, true, onComplete, 1f);
		}

		/// <summary>
		/// ShowCenter for callbacks that take a parameter (given null).
		/// </summary>
		public void ShowCenter(Action<object> onComplete)
		{
			ShowCenter(() =>
			{
				if (onComplete != null) onComplete(null);
			});
		}

		public void ShowCenterImmediately()
		{
			Target = null;
			NextTarget = null;
			State = CameraState.ShowCenter;
			cachedTransform.position = centerPosition;
		}

		/// <summary>
		/// The closing shot at the end of the show.
		/// </summary>
		public void MoveToComplete()
		{
			Target = null;
			NextTarget = null;
			State = CameraState.ShowCenter;
			MoveTo(completePosition, true, null, 2f);
		}

		private GoTween Tween(GoTweenConfig config, Vector3? position, Quaternion? rotation, bool useTween, Action onComplete, float time)
		{
			if (!useTween || time <= 0f)
			{
				if (position.HasValue) cachedTransform.position = position.Value;
				if (rotation.HasValue) cachedTransform.rotation = rotation.Value;
				if (onComplete != null) onComplete();
				return null;
			}
			return Go.to(cachedTransform, time, config.onComplete((t) =>
			{
				if (onComplete != null) onComplete();
			}));
		}
	}
}
