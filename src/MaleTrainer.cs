/*
 * Runs a trainer prop through states driven by collisions, objective failure and Update. A push
 * from below marks it PUSHED, and reaching the trapeze height completes the objective. It then
 * hangs and rises with the bar while the camera follows the bar for two seconds. On objective
 * failure it swims toward a fixed point, and in both end states it destroys itself and the bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYVATRA.Game.Dolphin;
using CYVATRA;
using CYVATRA.Show.Tricks;
using CYVATRA.UI;
using elbeRo.Audio;
using elbeRo.Extensions;
using elbeRo.General;
using Coroutine = elbeRo.General.Coroutine;

[AddComponentMenu("CYVATRA/Show/MaleTrainer")]
public sealed class MaleTrainer : CachedMonoBehaviour 
{
	private enum State
	{
		WAITING,
		PUSHED,
		HANGING,
		LEAVING,
		FALLING
	}

	private State state;
	private Objective objective;
	private Vector3 lastPosition;
	private Vector3 startPos;

	public GameObject trapezeBar;

	public float distance = 8.5f;

	private Coroutine stopFollowCoroutine;

	private void Start()
	{
		objective = cachedTransform.parent.GetComponent<Objective>();
		if ((bool)objective)
		{
			// Removing before adding keeps a repeated Start from registering the handler twice.
			objective.onObjectiveFailed -= OnObjectiveFailed;
			objective.onObjectiveFailed += OnObjectiveFailed;
		}
		GetComponent<Animation>()["trainer_male_fail"].wrapMode = WrapMode.Once;
		startPos = cachedTransform.position;
	}

	/// <summary>
	/// Unparents the trainer, plays the fail clip and queues the swim clip. It makes the body
	/// kinematic and removes the collider, so LEAVING moves the trainer by translation alone.
	/// </summary>
	private void OnObjectiveFailed(Objective o)
	{
		state = State.LEAVING;
		cachedTransform.parent = null;
		GetComponent<Animation>().Play("trainer_male_fail");
		GetComponent<Animation>().CrossFadeQueued("trainer_male_swim", 1f);
		GetComponent<Rigidbody>().isKinematic = true;
		UnityEngine.Object.Destroy(GetComponent<Collider>());
	}

	private void OnCollisionEnter(Collision col)
	{
		if (col.collider.CompareTag("Player"))
		{
			ContactPoint[] contacts = col.contacts;
			foreach (ContactPoint contactPoint in contacts)
			{
				// A contact above the collider's centre means the dolphin came from on top. The
				// trainer turns into a kinematic trigger so the dolphin passes through, and it
				// returns without setting PUSHED.
				if (contactPoint.point.y > GetComponent<Collider>().bounds.center.y)
				{
					if ((bool)GetComponent<Collider>() && (bool)GetComponent<Rigidbody>())
					{
						GetComponent<Collider>().isTrigger = true;
						GetComponent<Rigidbody>().isKinematic = true;
					}
					return;
				}
			}
			state = State.PUSHED;
		}
	}

	/// <summary>
	/// Leaving the trigger restores the solid, physics-driven trainer that the top contact switched
	/// off.
	/// </summary>
	private void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player") && (bool)GetComponent<Collider>() && (bool)GetComponent<Rigidbody>())
		{
			GetComponent<Collider>().isTrigger = false;
			GetComponent<Rigidbody>().isKinematic = false;
		}
	}

	private void Update()
	{
		if (Game<CYVATRAGame>.Instance.paused)
			return;

		if (state == State.WAITING)
		{
			GetComponent<Animation>().CrossFade("trainer_male_idle_001");
		}
		else if (state == State.FALLING)
		{
			if (cachedTransform.position.y < startPos.y)
			{
				GetComponent<Animation>().CrossFade("trainer_male_idle_001");
			}
		}
		else if (state == State.PUSHED)
		{
			lastPosition = cachedTransform.position;
			if (cachedTransform.position.y > 45f)
			{
				GetComponent<Animation>().CrossFade("trainer_male_grab");
			}
			else
			{
				GetComponent<Animation>().CrossFade("trainer_male_idle_001");
			}
			// Fires once the trainer is within distance of the bar; with the default 8.5 and a bar
			// at y 60, that is at y 51.5. The collider is removed and the state changes, so this
			// block runs only once.
			if (cachedTransform.position.y >= trapezeBar.transform.position.y - distance)
			{
				GetComponent<Rigidbody>().isKinematic = true;
				UnityEngine.Object.Destroy(GetComponent<Collider>());
				state = State.HANGING;

				if((bool)objective)
				{
					objective.SetCompleted(Dolphin.Instance);
				}

				StartFollow();
				
				Obstacle component = GetComponent<Obstacle>();
				if ((bool)component && (bool)component.indicator)
				{
					component.indicator.FadeAndDestroy(2f);
				}
				AudioManager.Play("pushtrainer", null);
				// Sets the height exactly to the bar's height minus distance, then makes the bar a
				// child so it rises with the trainer in HANGING.
				cachedTransform.position = new Vector3(cachedTransform.position.x, trapezeBar.transform.position.y - distance, cachedTransform.position.z);
				cachedTransform.parent = null;
				trapezeBar.transform.parent = cachedTransform;
			}
		}
		else if (state == State.HANGING)
		{
			GetComponent<Animation>().CrossFade("trainer_male_grab");
			// Rises 2 units per second in world space until passing y 70, then both objects are
			// destroyed.
			cachedTransform.Translate(0f, Time.deltaTime * 2f, 0f, Space.World);
			if (cachedTransform.position.y > 70f)
			{
				GameObjectExtension.Destroy(gameObject);
				GameObjectExtension.Destroy(trapezeBar);
			}
		}
		else if (state == State.LEAVING)
		{
			Vector3 normalized = (new Vector3(-25f, 46f, 0f) - cachedTransform.position).normalized;
			// The squared distance check of 1 or less means within 1 unit of the target.
			if ((new Vector3(-25f, 46f, 0f) - cachedTransform.position).sqrMagnitude <= 1f)
			{
				GameObjectExtension.Destroy(gameObject);
				GameObjectExtension.Destroy(trapezeBar);
			}
			cachedTransform.Translate(normalized * Time.deltaTime * 5f, Space.World);
			cachedTransform.rotation = Quaternion.Euler(-90f, -90f, 0f);
		}
	}

	/// <summary>
	/// Does nothing without a main camera. Otherwise it points the FollowPan at the bar, disables
	/// dolphin input and shows the movie bars. Any pending stop coroutine is replaced, so the
	/// two-second timer restarts.
	/// </summary>
	private void StartFollow()
	{
		if (Camera.main != null)
		{
			FollowPan component = Camera.main.GetComponent<FollowPan>();
			if (component != null)
			{
				component.SetTarget(trapezeBar.transform, true);
				component.forcedZoom = 1.25f;
			}
			Dolphin.Instance.Controls.InputEnabled = false;

			if(stopFollowCoroutine != null)
            {
				stopFollowCoroutine.KillCoroutine();
				stopFollowCoroutine = null;
			}

			stopFollowCoroutine = Coroutine.Create(WaitAndStopFollow(2f), true, null);

			MovieBars.FadeIn(false, null);
		}
	}

	private void StopFollow()
	{
		if (stopFollowCoroutine != null)
		{
			stopFollowCoroutine.KillCoroutine();
			stopFollowCoroutine = null;
		}

		if (Camera.main != null)
		{
			FollowPanCYVATRA followPan = FollowPanCYVATRA.main;
			// Input is re-enabled only in this branch. In the ShowCenter camera state, the
			// dolphin's input stays as StartFollow left it.
			if (followPan != null && followPan.State != FollowPanCYVATRA.CameraState.ShowCenter )
			{
				followPan.SetTarget(Dolphin.Instance.cachedTransform, false);
				followPan.forcedZoom = 1f;
				Dolphin.Instance.Controls.InputEnabled = true;
			}
		}
		if (!FreeShow.Instance || !FreeShow.Instance.HasFinished)
		{
			MovieBars.FadeOut(null);
		}
	}

	private IEnumerator WaitAndStopFollow(float delay)
    {
		yield return new WaitForSeconds(delay);

		// Clears the field before StopFollow, so StopFollow does not kill the coroutine that is
		// calling it.
		stopFollowCoroutine = null;

		StopFollow();
	}

	private void OnObjectiveFinished(Objective o)
	{
		// Ends the follow only when the finished objective belongs to this trainer.
		if(objective == o)
        {
			StopFollow();
        }
	}
}
