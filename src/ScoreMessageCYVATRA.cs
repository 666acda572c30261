using UnityEngine;

[RequireComponent(typeof(UIAudioSource))]
[AddComponentMenu("CYVATRA/UI/ScoreMessageCYVATRA")]
public class ScoreMessageCYVATRA : ScoreMessage
{
	public UISprite multiplierFill;
	public UISprite multiplierBackground;
	private ScoreDisplay score;
	public Transform coinTransform;
	public float time = 2f;
	public bool usePitch = true;

	private UIAudioSource source;
	private float pitch = 1f;
	private Vector3 startScale;
	private Vector3 multiplierStartScale;

	protected override void Awake()
	{
		base.Awake();
		source = GetComponent<UIAudioSource>();
		score = FindObjectOfType(typeof(ScoreDisplay)) as ScoreDisplay;
		startScale = transform.localScale;
		if (multiplierLabel)
		{
			multiplierStartScale = multiplierLabel.transform.localScale;
			multiplierLabel.alpha = 1f;
		}
		if (pointsLabel)
		{
			pointsLabel.alpha = 1f;
		}
		source.pitch = pitch = 1f;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		pitch = 1f;
		NGUITools.SetActive(multiplierBackground.gameObject, true);
	}

	void OnDestroy()
	{
		KillAllTweens();
	}

	protected override void OnReturnedToPool()
	{
		KillAllTweens();
		cachedTransform.localScale = startScale;
		UIAnchor anchor = GetComponent<UIAnchor>();
		if (anchor)
		{
			anchor.enabled = true;
		}
		base.OnReturnedToPool();
	}

	void KillAllTweens()
	{
		Go.killAllTweensWithTarget(cachedTransform);
		if (descriptionLabel)
		{
			Go.killAllTweensWithTarget(descriptionLabel);
			descriptionLabel.alpha = 1f;
		}
		if (pointsLabel)
		{
			Go.killAllTweensWithTarget(pointsLabel);
			pointsLabel.alpha = 1f;
		}
		if (multiplierFill)
		{
			Go.killAllTweensWithTarget(multiplierFill);
			multiplierFill.alpha = 1f;
		}
		if (multiplierLabel)
		{
			Go.killAllTweensWithTarget(multiplierLabel.cachedTransform);
			Go.killAllTweensWithTarget(multiplierLabel);
			multiplierLabel.cachedTransform.localScale = multiplierStartScale;
			multiplierLabel.alpha = 1f;
			multiplierFill.fillAmount = 1f;
		}
	}

	protected override void OnMultiplierChanged()
	{
		float vol = AudioManager.GetVolume(AudioManager.sfxCategoryId, true);
		if (vol > 0f)
		{
			source.volume = vol;
			source.PlayOneShot();
			if (usePitch)
			{
				pitch *= 1.1f;
				source.pitch = pitch;
			}
		}
		if (multiplierFill)
		{
			multiplierFill.fillAmount = 1f;
		}
		if (multi >= 2)
		{
			Go.killAllTweensWithTarget(multiplierLabel.cachedTransform);
			multiplierLabel.cachedTransform.localScale = multiplierStartScale * 1.1f;
			Go.to(multiplierLabel.cachedTransform, 0.5f / multi, new GoTweenConfig().scale(multiplierStartScale * 1.3f).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).setIterations(-1, GoLoopType.PingPong));
		}
		else
		{
			Go.killAllTweensWithTarget(multiplierLabel.cachedTransform);
			multiplierLabel.cachedTransform.localScale = multiplierStartScale;
		}
	}

	public override void Update()
	{
		base.Update();
		if (CYVATRAGame.Instance.paused)
		{
			return;
		}
#if UNITY_EDITOR
		if (Application.isPlaying)
		{
#endif
		if (!dismiss && MonoBehaviourSingleton<ScoreManagerCYVATRA>.Instance && multiplierFill)
		{
			multiplierFill.fillAmount = 1f - MonoBehaviourSingleton<ScoreManagerCYVATRA>.Instance.MultiplierCooldown;
		}
#if UNITY_EDITOR
	}
#endif
	}

	protected override void OnDismiss()
	{
		if (score != null)
		{
			UIAnchor anchor = GetComponent<UIAnchor>();
			if (anchor)
			{
				anchor.enabled = false;
			}
			Vector3 target = score.coin.position;
			if (coinTransform)
			{
				target = target - (coinTransform.position - transform.position);
			}
			Go.to(cachedTransform, time * 0.5f, new GoTweenConfig().position(target).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).onComplete((goTween) => { SpawnEffect(); }));
			Go.to(cachedTransform, time, new GoTweenConfig().scale(Vector3.one * 0.75f));
			multiplierFill.fillAmount = 0;
			dismiss = true;
			if (descriptionLabel != null)
			{
				Go.killAllTweensWithTarget(descriptionLabel);
				Go.to(descriptionLabel, 0.1f, new GoTweenConfig().floatProp("alpha", 0).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
			}
			if (multiplierLabel != null)
			{
				Go.killAllTweensWithTarget(multiplierLabel);
				Go.to(multiplierLabel, 0.1f, new GoTweenConfig().floatProp("alpha", 0).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
			}
			if (pointsLabel != null)
			{
				Go.killAllTweensWithTarget(pointsLabel);
				Go.to(pointsLabel, time, new GoTweenConfig().floatProp("alpha", 0).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
			}
			NGUITools.SetActive(multiplierBackground.gameObject, false);
		}
		else
		{
			base.OnDismiss();
		}
	}

	void SpawnEffect()
	{
		if (!score)
		{
			score = FindObjectOfType(typeof(ScoreDisplay)) as ScoreDisplay;
		}
		if (score != null)
		{
			score.ShowEffect();
		}
		GameObjectPool.ReturnToPool(gameObject);
	}

	public override void Bounce()
	{
		Go.killAllTweensWithTarget(cachedTransform);
		cachedTransform.localScale = startScale;
		Go.to(cachedTransform, 0.5f, new GoTweenConfig().scale(0.25f, true).setEaseType(GoEaseType.Punch).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}
}
