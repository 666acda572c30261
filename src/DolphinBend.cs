/*
 * Drives a dolphin's legacy Animation states and its dance tricks. SetAnimationTarget finds clips
 * on a target Animation, either from the inspector or from a costume, by matching parts of their
 * names. It sets up the bend and turn clips as additive layers frozen at speed 0, so that Bend can
 * choose a pose by setting their normalized time. Each unpaused Update sets swim speed from the
 * force value, which LateUpdate decays. Dance plays a clip on the Animation of this GameObject and
 * starts coroutines for sound, camera follow and slow motion. Once the camera returns to centre,
 * FinishDance invokes the pending OnDanceComplete handlers. Pause events and the game's paused
 * flag stop these updates.
 */
using UnityEngine;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using CYVATRA;
using CYVATRA.Game.Dolphin;
using CYVATRA.Physics;
using Coroutine = elbeRo.General.Coroutine;
using System.Collections;

[AddComponentMenu("CYVATRA/Dolphin/DolphinBend")]
public class DolphinBend : DolphinComponent
{
	/// <summary>
	/// Swim drive, written each frame by DolphinBendController. It sets swim speed in Update and
	/// shrinks by 10% in each unpaused LateUpdate.
	/// </summary>
	[HideInInspector]
	public float force;

	/// <summary>
	/// Source of the named states found in SetAnimationTarget. While it is null, Bend, Update's
	/// animation block, Yawn, Nod and Fail do nothing.
	/// </summary>
	[SerializeField]
	private Animation animationTarget;

	/// <summary>
	/// This and the state fields below are filled by SetAnimationTarget from clip names. Any of
	/// them stays null if the target has no clip with a matching name.
	/// </summary>
	[HideInInspector]
	public AnimationState swim;

	[HideInInspector]
	public AnimationState yawn;

	[HideInInspector]
	public AnimationState blink;

	[HideInInspector]
	public AnimationState bendIn;

	[HideInInspector]
	public AnimationState bendOut;

	[HideInInspector]
	public AnimationState turnIn;

	[HideInInspector]
	public AnimationState turnOut;

	[HideInInspector]
	public AnimationState nod;

	[HideInInspector]
	public AnimationState fail;

	public AnimationClip danceClip;

	/// <summary>
	/// Animation on this GameObject that plays the dance clips. Update enables it only while
	/// isDancing is set.
	/// </summary>
	private Animation danceAnimation;

	/// <summary>
	/// Set by Dance. Update clears it once danceAnimation stops playing.
	/// </summary>
	[HideInInspector]
	public bool isDancing;

	/// <summary>
	/// Time the last blink started. Update waits at least 0.5 s after it before another blink can
	/// start.
	/// </summary>
	private float lastBlink;

	/// <summary>
	/// Time the last yawn started. TryYawn requires 5 s to have passed since then.
	/// </summary>
	private float lastYawn;

	/// <summary>
	/// Scales force before the clamp in Update's swim-speed formula.
	/// </summary>
	public float forceFactor = 1.0f;

	public bool useDance = true;
	public DolphinAnimation[] danceAnimations;
	DolphinAnimation currentDance;

	public delegate void DanceDelegate(DolphinAnimation dance);
	/// <summary>
	/// Handlers added by Dance. FinishDance clears the list before invoking it, so each handler
	/// fires once.
	/// </summary>
	public event DanceDelegate OnDanceComplete;


	/// <summary>
	/// Last value passed to Bend while bending was enabled. DolphinBendController reads it to
	/// interpolate toward a new pose.
	/// </summary>
	[HideInInspector]
	public Vector3 bend
	{
		get;
		private set;
	}

	/// <summary>
	/// Reads from bendIn alone, but the setter toggles both bend states. With no bendIn found it
	/// reads false, and Bend then returns early.
	/// </summary>
	public bool EnableBend
	{
		get
		{
			return IsAnimationEnabled(bendIn);
		}

		set
		{
			EnableAnimation(bendIn, value);
			EnableAnimation(bendOut, value);
		}
	}
	public bool EnableSwim
	{
		get
		{
			return IsAnimationEnabled(swim);
		}

		set
		{
			EnableAnimation(swim, value);
		}
	}
	public bool EnableBlink
	{
		get
		{
			return IsAnimationEnabled(blink);
		}

		set
		{
			EnableAnimation(blink, value);
		}
	}

	Buoyancy buoyancy;
	DolphinCostume costume;

	/// <summary>
	/// An Animation is added and given every dance clip, keyed by its name, only when this object
	/// has none. An existing component is used as-is, so it must already hold the dance clips under
	/// those names.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		buoyancy = GetComponent<Buoyancy>();

		if (useDance) {
			danceAnimation = GetComponent<Animation>();
			if (!danceAnimation) {
				danceAnimation = gameObject.AddComponent<Animation>();

				for (int i = 0, max = danceAnimations.Length; i < max; ++i) {
					DolphinAnimation anim = danceAnimations [i];
					danceAnimation.AddClip(anim.animation, anim.name);
				}
			}
		}

		// May be null. SetCostume replaces it later.
		costume = GetComponentInChildren<DolphinCostume>();
	}

	private void Start()
	{
		if (animationTarget) {
			SetAnimationTarget(animationTarget);
		}
		
		EventSystem.Instance.AddListener<GamePauseEvent> (HandleGameOnPauseChanged);
		// Zero puts bend_in and bend_out at normalized time 0, the neutral pose.
		Bend (Vector3.zero);
	}

	void OnDestroy() {
		EventSystem.Instance.RemoveListener<GamePauseEvent> (HandleGameOnPauseChanged);
	}

	/// <summary>
	/// Acts only while a target is set. On pause it disables danceAnimation and the swim, blink and
	/// bend states. On resume it re-enables the three states, and Update restores danceAnimation
	/// from isDancing.
	/// </summary>
	private void HandleGameOnPauseChanged (GamePauseEvent ev)
	{
		if (animationTarget) {
			if (ev.Paused) {
				if(danceAnimation) {
					danceAnimation.enabled = false;
				}
				EnableSwim = false;
				EnableBlink = false;
				EnableBend = false;
			} else {
				EnableSwim = true;
				EnableBlink = true;
				EnableBend = true;
			}
		}
	}

	/// <summary>
	/// A missing state reads as disabled.
	/// </summary>
	private bool IsAnimationEnabled (AnimationState anim)
	{
		if (anim) {
			return anim.enabled;
		}
		return false;
	}

	/// <summary>
	/// Writes to a missing state are ignored.
	/// </summary>
	private void EnableAnimation (AnimationState anim, bool e)
	{
		if (anim) {
			anim.enabled = e;
		}
	}
	
	/// <summary>
	/// Stores the costume even when it is null, but a null costume keeps the previous target and
	/// states.
	/// </summary>
	public void SetCostume(DolphinCostume costume, bool shouldSwim = true) {
		this.costume = costume;
		if (!costume) {
			return;
		}

		SetAnimationTarget(costume.GetComponentInChildren<Animation>(), shouldSwim);
	}

	public DolphinCostume GetCostume() {
		return costume;
	}

	/// <summary>
	/// Each state is classified by the first substring in the chain that its name contains. A clip
	/// named "swim_blink" would become blink, because blink is tested before swim. The target must
	/// contain a swim state, since swim is used without a check at the end.
	/// </summary>
	void SetAnimationTarget(Animation target, bool shouldSwim = true)
	{
		animationTarget = target;
		bendIn = bendOut = blink = swim = yawn = turnIn = turnOut = null;

		if (animationTarget) {
			// Stopping and clearing the default clip means nothing plays until swim is started
			// below.
			animationTarget.Stop();
			animationTarget.clip = null;
		} else {
			return;
		}


		foreach (AnimationState anim in animationTarget)
		{
			if (anim.name.Contains("bend_in"))
				bendIn = anim;
			else if (anim.name.Contains("bend_out"))
				bendOut = anim;
			else if (anim.name.Contains("blink"))
				blink = anim;
			else if (anim.name.Contains("swim"))
				swim = anim;
			else if (anim.name.Contains("yawn"))
				yawn = anim;
			else if (anim.name.Contains("turn_in"))
				turnIn = anim;
			else if (anim.name.Contains("turn_out"))
				turnOut = anim;
			else if (anim.name.Contains("nod"))
				nod = anim;
			else if (anim.name.Contains("fail"))
				fail = anim;
		}

		// Speed 0 means these additive states never advance on their own. Bend sets their
		// normalizedTime, and ClampForever holds the pose.
		if (bendIn)
		{
			bendIn.wrapMode = WrapMode.ClampForever;
			bendIn.blendMode = AnimationBlendMode.Additive;
			bendIn.normalizedTime = 0;
			bendIn.weight = 1;
			bendIn.speed = 0f;
			bendIn.enabled = true;
		}

		if (bendOut)
		{
			bendOut.wrapMode = WrapMode.ClampForever;
			bendOut.blendMode = AnimationBlendMode.Additive;
			bendOut.normalizedTime = 0;
			bendOut.weight = 1;
			bendOut.speed = 0f;
			bendOut.enabled = true;
		}

		if (turnIn)
		{
			turnIn.wrapMode = WrapMode.ClampForever;
			turnIn.blendMode = AnimationBlendMode.Additive;
			turnIn.normalizedTime = 0;
			turnIn.weight = 1;
			turnIn.speed = 0f;
			turnIn.enabled = true;
		}

		if (turnOut)
		{
			turnOut.wrapMode = WrapMode.ClampForever;
			turnOut.blendMode = AnimationBlendMode.Additive;
			turnOut.normalizedTime = 0;
			turnOut.weight = 1;
			turnOut.speed = 0f;
			turnOut.enabled = true;
		}

		// The one-shot states start disabled. Yawn, Nod and Update's blink enable them later.
		if (yawn)
		{
			yawn.enabled = false;
		}

		if (nod)
		{
			nod.enabled = false;
		}

		if (fail)
		{
			swim.wrapMode = WrapMode.Loop;
			fail.enabled = false;
		}

		if (blink)
		{
			blink.enabled = false;
		}

		swim.wrapMode = WrapMode.Loop;
		swim.enabled = shouldSwim;

		if (shouldSwim) {
			animationTarget.Play(swim.name);
		} else {
			animationTarget.Stop();
		}
	}

	private void Update()
	{
		if (Game<CYVATRAGame>.Instance.paused) {
			return;
		}

		if(danceAnimation) {
			danceAnimation.enabled = isDancing;
		}

		// Swim is never turned off here and is forced on while dancing. The bend states are
		// re-enabled on every unpaused frame.
		EnableSwim = EnableSwim || isDancing;
		EnableBend = true;

		if (animationTarget)
		{
			if (isDancing)
			{
				// While dancing, the bend is held neutral and swim runs at normal speed.
				Bend(Vector3.zero);
				swim.speed = 1f;

				// When the dance clip ends, dancing stops and a yawn is attempted.
				if (!danceAnimation.isPlaying)
				{
					isDancing = false;
					Yawn();
				}
			}
			else
			{
				// Maps force into the range 0.2 to 1.7. With forceFactor 1 and force 0.4 the speed
				// is 0.2 + 1.5 × 0.4 = 0.8. A force of 2 clamps to 1, giving 1.7.
				swim.speed = 0.2f + 1.5f * Mathf.Clamp01(forceFactor * force);
			}

			// After the 0.5 s gap, each frame has about a 1% chance to start a blink. The blink
			// plays once from its start, additively.
			if (blink != null && Time.time > (lastBlink + 0.5f) && (Random.value < 0.01f))
			{
				blink.wrapMode = WrapMode.Once;
				blink.blendMode = AnimationBlendMode.Additive;
				blink.normalizedTime = 0;
				blink.weight = 1;
				blink.enabled = true;

				lastBlink = Time.time;
			}
		}
	}

	private void LateUpdate()
	{
		if (Game<CYVATRAGame>.Instance.paused) {
			return;
		}
		
		// Frame-based decay, so 1.0 becomes 0.9 and then 0.81 after two frames.
		force *= .9f;
	}

	/// <summary>
	/// x is ignored. The sign of z chooses bend_in or bend_out, and the sign of y chooses turn_in
	/// or turn_out. The magnitude, clamped to 0–1, becomes that state's normalized time, and the
	/// opposite state is reset to 0. For example, (0, -0.3, 1.5) sets bendIn to 1, bendOut to 0,
	/// turnOut to 0.3 and turnIn to 0.
	/// </summary>
	public void Bend(Vector3 percentage)
	{
		if (!EnableBend) {
			return;
		}

		bend = percentage;

		if (animationTarget)
		{
			if (bendIn && bendOut)
			{
				if (percentage.z >= 0)
				{
					float t = Mathf.Clamp01(percentage.z);

					bendOut.normalizedTime = 0;
					bendIn.normalizedTime = t;

					bendOut.weight = 1;
					bendIn.weight = 1;
				}
				else if (percentage.z < 0)
				{
					float t = Mathf.Clamp01(-percentage.z);

					bendIn.normalizedTime = 0;
					bendOut.normalizedTime = t;

					bendOut.weight = 1;
					bendIn.weight = 1;
				}
			}

			if (turnIn && turnOut)
			{
				if (percentage.y >= 0)
				{
					float t = Mathf.Clamp01(percentage.y);

					turnOut.normalizedTime = 0;
					turnIn.normalizedTime = t;
				}
				else if (percentage.y < 0)
				{
					float t = Mathf.Clamp01(-percentage.y);

					turnIn.normalizedTime = 0;
					turnOut.normalizedTime = t;
				}
			}
		}
	}

	public void Kiss()
	{
	}

	/// <summary>
	/// Needs bendOut and swim to have been found.
	/// </summary>
	public void KissFinished()
	{
		EnableBend = true;
			
		bendOut.wrapMode = WrapMode.ClampForever;
		bendOut.blendMode = AnimationBlendMode.Additive;
		swim.enabled = true;
	}

	/// <summary>
	/// A random dance is picked first, then replaced by the first entry whose type matches. The
	/// random pick stands only when no entry has that type. danceAnimations must not be empty, and
	/// useDance must have set up danceAnimation.
	/// </summary>
	public DolphinAnimation Dance(DanceType type, DanceDelegate del) {
		isDancing = true;

		EnableBend = false;
		OnDanceComplete += del;

		currentDance = danceAnimations [Random.Range (0, danceAnimations.Length)];
		for (int i = 0, max = danceAnimations.Length; i < max; ++i) {
			DolphinAnimation anim = danceAnimations [i];
			if (anim.type == type) {
				currentDance = anim;
				break;
			}
		}
		danceAnimation.Play(currentDance.name);
		buoyancy.Reset ();

		// Sounds
		Coroutine.Create(PlayDanceSound(currentDance.type, currentDance.callDelay));

		// Camera
		Coroutine.Create(StartFollowDance(currentDance.animation.length * 0.25f, currentDance.animation.length * 0.3f, currentDance.enableSlowMotion));

		return currentDance;
	}

	void FinishDance() {
		if (OnDanceComplete != null) {
			DanceDelegate handler = OnDanceComplete;
			// Cleared before calling so each handler fires for one trick only.
			OnDanceComplete = null;
			handler (currentDance); 
		}
		// Re-enables the bend states after the handlers have run.
		EnableBend = true;
	}

	IEnumerator StartFollowDance(float startDelay, float stopDelay, bool slowmo) {
		yield return new WaitForSeconds (startDelay);
		FollowPanCYVATRA camFollow = FollowPanCYVATRA.main;
		if(camFollow != null) {
			camFollow.SetTargetSmooth(cachedTransform, 0.25f);
			camFollow.useLookAt = true;
			camFollow.forcedZoom = currentDance.cameraZoom;
			// Slow motion drops time scale to 0.25 only when this dance enables it.
			if(slowmo) TimeManager.SetTimeScale (0.25f, null, null, true, 1.0f, GoEaseType.ExpoIn);
		}
		if(FreeShow.Instance && FreeShow.Instance.gmgFotoSparkle) {
			FreeShow.Instance.gmgFotoSparkle.transform.GetComponent<ParticleSystem>().Play();
		}

		Coroutine.Create(StopFollowDance(stopDelay));
	}

	/// <summary>
	/// FinishDance runs through OnShowCenter in every branch. It runs as the ShowCenter callback
	/// when a follow camera exists, and directly otherwise. Time scale is restored to 1 only in the
	/// follow-camera branch.
	/// </summary>
	IEnumerator StopFollowDance(float delay) {
		yield return new WaitForSeconds (delay);
		if (Camera.main != null) {
			FollowPanCYVATRA camFollow = FollowPanCYVATRA.main;
			if(camFollow != null) {
				camFollow.ShowCenter(OnShowCenter);
				camFollow.useLookAt = false;
				TimeManager.SetTimeScale (1.0f, null, null, true, 1.0f, GoEaseType.ExpoIn);
			} else {
				OnShowCenter(null);
			}
		} else {
			OnShowCenter(null);
		}
		if(FreeShow.Instance && FreeShow.Instance.gmgFotoSparkle) {
			FreeShow.Instance.gmgFotoSparkle.transform.GetComponent<ParticleSystem>().Stop();
		}
	}

	void OnShowCenter(object param) {
		FinishDance ();
	}

	public void Yawn()
	{
		if (Game<CYVATRAGame>.Instance.paused) {
			return;
		}

		// Starts only while the nod state sits at normalized time 0.
		if (animationTarget && yawn && (nod.normalizedTime == 0f))
		{
			yawn.wrapMode = WrapMode.Once;
			yawn.blendMode = AnimationBlendMode.Additive;
			yawn.normalizedTime = 0;
			yawn.weight = 1;
			yawn.enabled = true;

			lastYawn = Time.time;

			PlayLaugh();
		}
	}

	/// <summary>
	/// Because it checks for normalized time 0, a nod already in progress is not restarted.
	/// </summary>
	public void Nod()
	{
		if (Game<CYVATRAGame>.Instance.paused) {
			return;
		}

		if (animationTarget && nod && (nod.normalizedTime == 0f))
		{
			nod.wrapMode = WrapMode.Once;
			nod.blendMode = AnimationBlendMode.Additive;
			nod.normalizedTime = 0;
			nod.weight = 1;
			nod.enabled = true;

			PlayLaugh();
		}
	}

	/// <summary>
	/// Cross-fades the target from its current clips to fail.
	/// </summary>
	public void Fail()
	{
		if (Game<CYVATRAGame>.Instance.paused) {
			return;
		}

		if (animationTarget && fail)
		{
			animationTarget.GetComponent<Animation>().CrossFade(fail.name);
		}
	}

	public void Swim()
	{
		Coroutine.Create(SwimInternal());
	}

	/// <summary>
	/// When paused, it waits one frame, then cross-fades back to swim. It does this only if a fail
	/// state exists.
	/// </summary>
	IEnumerator SwimInternal() {
		if (Game<CYVATRAGame>.Instance.paused) {
			yield return 0;
		}

		if (swim && fail)
		{
			animationTarget.GetComponent<Animation>().CrossFade(swim.name);
		}
	}

	#region Sounds
	public void PlayLaugh() {
		if (costume) {
			costume.PlayAudio (DolphinAudio.Laugh);
		}
	}

	void PlayWalk() {
		if(costume) {
			costume.PlayAudio(DolphinAudio.WalkWater);
		}
	}
	void PlayFlip() {
		if(costume) {
			costume.PlayAudio(DolphinAudio.FrontFlip);
		}
	}

	/// <summary>
	/// Waits the dance's callDelay first. WalkWater gets its own sound, every other listed type
	/// plays FrontFlip, and unlisted types play nothing.
	/// </summary>
	IEnumerator PlayDanceSound(DanceType danceType, float delay) {
		yield return new WaitForSeconds (delay);
		if(costume) {
			switch(danceType) {
			case DanceType.WalkWater:
				costume.PlayAudio(DolphinAudio.WalkWater);
				break;
			case DanceType.Backflip:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.DoubleBackflip:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.ScrewDriver:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.DoubleScrewDriver:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.FrontFlip:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.Balance:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.TheBomb:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.Juggle:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.Heading:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.Rocket:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.JugglePin:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.CatchFish:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.SprayWater:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.CatchBanana:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.BurningRing:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.HandStand:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			case DanceType.TrainerJump:
				costume.PlayAudio(DolphinAudio.FrontFlip);
				break;
			}
		}
	}
	#endregion

	/// <summary>
	/// chance is the probability for each call. Called every frame with 0.1, it yawns with about a
	/// 10% chance per frame once 5 s have passed. Yawn may still refuse.
	/// </summary>
	public void TryYawn(float chance) {
		if ((Time.time > lastYawn + 5.0f) && (Random. value < chance)) {
			Yawn ();
		}
	}
}
