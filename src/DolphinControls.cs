/*
 * Drives the dolphin's movement by handing input to one of four control schemes, then shaping the
 * rigidbody's rotation and velocity around water entry and exit. Awake builds the scheme array in
 * enum order. UpdateConfig reads the chosen scheme and buff tuning from ConfigGlobals at Start and
 * again whenever globals change. Update works out lookRotation from submersion and speed.
 * FixedUpdate lets the active scheme overwrite velocity, angular velocity and target rotation,
 * then applies the water/air modifiers, a speed cap and extra downward force in air. LateUpdate
 * stows or steers the parachute power-up.
 */
using UnityEngine;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Singleton;
using CYVATRA.Events;
using CYVATRA.Game;
using CYVATRA.Game.Dolphin;
using CYVATRA.Physics;
using CYVATRA.PowerUp;
using CYVATRA.Social;

[AddComponentMenu("CYVATRA/Dolphin/DolphinControls")]
[RequireComponent(typeof(Buoyancy), typeof(Rigidbody), typeof(DolphinBend))]
public class DolphinControls : DolphinComponent, IPlayerControls
{
    /// <summary>
    /// Raised from Update in each frame where the current scheme's HasInput is true; not raised
    /// while the game itself is paused.
    /// </summary>
    public delegate void InputDelegate();
    public event InputDelegate OnInput;

	public Buoyancy buoyancy { get; private set; }
	public DolphinBend dolphinBend { get; private set; }
	public DolphinCostumes costumes { get; private set; }
	public Vector3 startPosition { get; private set; }
	public Quaternion startRotation { get; private set; }
	/// <summary>
	/// Rewritten by every Update that gets past the pause and rigidbody checks, and used by
	/// FixedUpdate as the target rotation when no scheme runs.
	/// </summary>
	public Quaternion lookRotation { get; set; }

	// IPlayerControls: the look rotation, whether the body is turned to it, input as the opposite of paused, bounces
	public Quaternion LookRotation { get { return lookRotation; } set { lookRotation = value; } }
	/// <summary>
	/// When false, FixedUpdate skips MoveRotation, so the body keeps whatever rotation physics
	/// gives it.
	/// </summary>
	public bool UpdateRotation { get; set; } = true;
	public bool InputEnabled { get { return !paused; } set { paused = !value; } }
	/// <summary>
	/// VelocityChange adds the vector straight to velocity, ignoring mass.
	/// </summary>
	public void Bounce(Vector3 force) { GetComponent<Rigidbody>().AddForce(force, ForceMode.VelocityChange); }

	/// <summary>
	/// Used in Start for the first lookRotation, and in Update as the facing the dolphin eases back
	/// to after resting in water longer than IdleTimeOut.
	/// </summary>
	public Vector3 idleLookDirection = new Vector3(1f, 0f, -1f);
    /// <summary>
    /// Applied once, on the physics step where submersion crosses zero; entering water at 20 m/s
    /// with 0.75 leaves 15 m/s.
    /// </summary>
    public float AirWaterVelocityModifier = 0.75f;
    public float WaterAirVelocityModifier = 1f;
	public float MaxSpeed = 25f;
    public float AirDownForce = 40f;

    /// <summary>
    /// Compared squared against sqrMagnitude: below 3 m/s (9) the dolphin counts as idle.
    /// </summary>
    public float StartIdleVelocity = 3f;
    public float IdleTimeOut = 1f;
    public float IdleTurnSpeed = 0.5f;
    public float IdleYawnPossiblity = 0.05f;

    public float TurnBackSpeed = 3f;
    /// <summary>
    /// Above this speed the dolphin's own up axis, not world up, is the roll reference while
    /// turning in water.
    /// </summary>
    public float MinTurnbackVelocity = 15f;
    public float AirYawnPorpability = 0.05f;

    /// <summary>
    /// Base turn rate per second; Update scales it by frame time and by IdleTurnSpeed or
    /// TurnBackSpeed, then clamps it to 1.
    /// </summary>
    public float TurnInterpolation = 4f;

    /// <summary>
    /// Order matters: Awake puts these in an array indexed by (int)controlsType.
    /// </summary>
    public DolphinSwipeControl swipeControl = new DolphinSwipeControl();
    public DolphinJointControl jointControl = new DolphinJointControl();
    public FollowTouch followTouchControl = new FollowTouch();
    public DolphinStickControls stickControls = new DolphinStickControls();

    private bool m_paused;
	/// <summary>
	/// Every set forwards to the active scheme's OnPause, even when the value is unchanged; while
	/// true, the scheme's Update, LateUpdate and FixedUpdate are skipped.
	/// </summary>
	public bool paused
    {
		get {
            return m_paused;
		}
		set
        {
            m_paused = value;
            OnPause(value);
        }
	}

    /// <summary>
    /// Overwritten from ConfigGlobals in UpdateConfig; Update watches for a mismatch with the
    /// current scheme and switches.
    /// </summary>
    public ControlsType controlsType;
    public ControlsScheme[] m_controls { get; private set; }
	private float m_currentIdleTime;
    private float lastSubmerged;

    /// <summary>
    /// float.MinValue means no airborne height is recorded yet; see the descent logic in
    /// FixedUpdate.
    /// </summary>
    private float maxHeight = float.MinValue;

    public ControlsScheme CurrentControls { get { return m_currentControls; } }
    private ControlsScheme m_currentControls;

    /// <summary>
    /// Offset and scale applied to costume stats by the two Caluclate methods.
    /// </summary>
    float buffsAirTimeRange;
    float buffsAirTimeMultiplier;
    float buffsSpeedRange;
    float buffsSpeedMultiplier;

    Rigidbody cachedRigidbody;

	protected override void Awake()
    {
		base.Awake();

        m_controls = new ControlsScheme[] {swipeControl,
                             jointControl,
                             followTouchControl,
                             stickControls };
        // Picks the scheme without running its lifecycle; Awake, Start and OnEnable first run when
        // Start calls UpdateConfig, which goes through OnControlsChanged.
        m_currentControls = m_controls[(int)controlsType];

		buoyancy = GetComponent<Buoyancy>();
		dolphinBend = GetComponent<DolphinBend>();
		costumes = GetComponent<DolphinCostumes>();

        cachedRigidbody = GetComponent<Rigidbody>();
	}

    void Start()
    {
        startPosition = cachedTransform.position;
        // Read before the next line overwrites lookRotation, so it keeps the value lookRotation
        // had before Start.
        startRotation = lookRotation;
		lookRotation = Quaternion.LookRotation(idleLookDirection, Vector3.up);
        AchievementChecker.InitCheckForHugeJumpAchievement();
        UpdateConfig ();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // GlobalsChangedEvent reloads config; GamePauseEvent only informs the scheme and leaves
        // the local paused flag, and so InputEnabled, untouched.
        Singleton<EventSystem>.Instance.AddListener<GlobalsChangedEvent>(HandleGlobalsChangedEvent);
        Singleton<EventSystem>.Instance.AddListener<GamePauseEvent>(HandleGamePauseEvent);
    }

    void OnDisable()
    {
        Singleton<EventSystem>.Instance.RemoveListener<GlobalsChangedEvent>(HandleGlobalsChangedEvent);
        Singleton<EventSystem>.Instance.RemoveListener<GamePauseEvent>(HandleGamePauseEvent);
    }

    void HandleGlobalsChangedEvent(GlobalsChangedEvent e)
    {
        UpdateConfig ();
    }

    void HandleGamePauseEvent(GamePauseEvent ev)
    {
        OnPause(ev.Paused);
    }

    void UpdateConfig ()
    {
        // The int is used as an index into m_controls, so it has to be in 0..3.
        controlsType = (ControlsType)ConfigGlobals.GetInt (ControlGlobals.Scheme);

        buffsAirTimeRange = ConfigGlobals.GetFloat (ControlGlobals.BuffsAirTimeRange);
        buffsAirTimeMultiplier = ConfigGlobals.GetFloat (ControlGlobals.BuffsAirTimeMultiplier);
        buffsSpeedRange = ConfigGlobals.GetFloat (ControlGlobals.BuffsSpeedRange);
        buffsSpeedMultiplier = ConfigGlobals.GetFloat (ControlGlobals.BuffsSpeedMultiplier);

        OnControlsChanged ();
    }

    void Update()
    {
        if (Game<CYVATRAGame>.Instance.paused)
        {
            return;
        }

        if (!paused && m_currentControls != null)
        {
            m_currentControls.Update();
        }

        if (m_currentControls.HasInput && OnInput != null)
        {
            OnInput();
        }

        // Catches a controlsType change made outside UpdateConfig, such as a direct write to the
        // public field.
        if (m_currentControls != m_controls[(int)controlsType])
        {
            OnControlsChanged();
        }

        if (cachedRigidbody == null)
        {
            return;
        }

		// Dividing by timeScale gives real time, so turning is not slowed by slow motion;
		// deltaTime 0.01 at timeScale 0.5 gives 0.02.
		float wantedDelta = Time.deltaTime / Time.timeScale;
        Quaternion wantedRotation = Quaternion.identity;
		// With TurnInterpolation 4 and a 0.02 s frame this is 0.08; TurnBackSpeed 3 then raises it
		// to 0.24 of the remaining angle per frame.
		float lerpSpeed = TurnInterpolation * wantedDelta;
        if (buoyancy.submerged > 0f)
        {
            Quaternion currentRotation = cachedRigidbody.rotation;
            if (cachedRigidbody.isKinematic || cachedRigidbody.velocity.sqrMagnitude < StartIdleVelocity * StartIdleVelocity)
            {
                // The idle timer counts scaled deltaTime; once it passes IdleTimeOut, the dolphin
                // turns toward idleLookDirection at the reduced idle rate and rolls a yawn chance
                // each frame.
                if (m_currentIdleTime > IdleTimeOut)
                {
                    currentRotation = Quaternion.LookRotation(idleLookDirection, Vector3.up);
                    lerpSpeed *= IdleTurnSpeed;
                    dolphinBend.TryYawn(IdleYawnPossiblity * wantedDelta);
                }
                else
                {
                    m_currentIdleTime += Time.deltaTime;
                }
            }
            else 
            {                
				m_currentIdleTime = 0f;
				Vector3 relativeUp = Vector3.up;
				// Below MinTurnbackVelocity world up keeps the dolphin upright; above it, its own
				// up lets it roll through turns.
				if (cachedRigidbody.velocity.sqrMagnitude > MinTurnbackVelocity * MinTurnbackVelocity)
				{
					relativeUp = cachedRigidbody.transform.up;
				}
                // Zeroing the up vector's z keeps the roll reference in the X-Y plane.
                currentRotation = Quaternion.LookRotation(cachedRigidbody.velocity.normalized, new Vector3(relativeUp.x, relativeUp.y, 0f));
				lerpSpeed *= TurnBackSpeed;
				
            }
            // Starts from the current body rotation each frame; clamping the fraction to 1 makes a
            // long frame snap to the target instead of overshooting.
            wantedRotation = Quaternion.Slerp(cachedRigidbody.rotation, currentRotation, Mathf.Clamp01(lerpSpeed));
        }
        else
        {
            // In the air a yawn chance is rolled only while rising.
            if (cachedRigidbody.velocity.y > 0f)
            {
                dolphinBend.TryYawn(AirYawnPorpability * Time.deltaTime);
            }
        
			Vector3 currentVelocity = Vector3.zero;
			// Blends the forward vector toward the velocity vector; currentVelocity restarts at
			// zero each frame, so no smoothing state carries over between frames.
			Vector3 localVelocity = Vector3.SmoothDamp(cachedRigidbody.transform.forward, cachedRigidbody.velocity, ref currentVelocity, Mathf.Clamp01(16f * wantedDelta));
            wantedRotation = Quaternion.LookRotation(localVelocity, new Vector3(cachedRigidbody.transform.up.x, cachedRigidbody.transform.up.y, 0f));
        }

		// FixedUpdate picks this up as the default target rotation.
		lookRotation = wantedRotation;
    }

    void LateUpdate()
    {
        if (!paused && m_currentControls != null)
        {
            m_currentControls.LateUpdate();
        }

        // Unlike Update, LateUpdate has no game-pause check, so the parachute is stowed on water
        // contact and steered while airborne even during a game pause.
        CYVATRA.PowerUp.Parachute parachutePowerUp = MonoBehaviourSingleton<PowerUpManager>.Instance.GetPowerUp(PowerUp.Parachute) as CYVATRA.PowerUp.Parachute;

        if (buoyancy.submerged > 0f)
        {
            if (parachutePowerUp != null
                && parachutePowerUp.Deployed)
            {
                parachutePowerUp.Stow();
            }
        }
        else if (parachutePowerUp != null)
        {
            parachutePowerUp.HandleParachute(cachedRigidbody);
        }
    }

    void FixedUpdate()
    {
		if(Game<CYVATRAGame>.Instance.paused) {
			return;
		}

        // These defaults are written back, after the modifiers and the cap, when the scheme is
        // skipped because paused is true.
        Vector3 velocity = cachedRigidbody.velocity;
        Vector3 angularVelocity = cachedRigidbody.angularVelocity;
        Quaternion wantedRotation = lookRotation;
        if (!paused && m_currentControls != null)
        {
            m_currentControls.FixedUpdate(out velocity, out angularVelocity, out wantedRotation);
        }

        // Entry and exit are found by comparing with the previous step; lastSubmerged starts at 0,
        // so the first step in water counts as an entry.
        if (lastSubmerged <= 0f && buoyancy.submerged > 0f)
        {
            if (!cachedRigidbody.isKinematic)
            {
                velocity *= AirWaterVelocityModifier;
            }
        }
        else
        {
            if (lastSubmerged > 0f && buoyancy.submerged <= 0f && !cachedRigidbody.isKinematic)
            {
                velocity *= WaterAirVelocityModifier;
            }
        }
        // Has to come after both comparisons, or the next step would never see a transition.
        lastSubmerged = buoyancy.submerged;

        if (!cachedRigidbody.isKinematic)
        {
            // Capped at GetMaxSpeed; MaxSpeed 25 with a speed modifier of 0.2 caps at 30.
            cachedRigidbody.velocity = Vector3.ClampMagnitude(velocity, GetMaxSpeed());
            cachedRigidbody.angularVelocity = angularVelocity;
        }

        if (buoyancy.submerged <= 0f && !cachedRigidbody.isKinematic)
        {
            float currentHeight = cachedRigidbody.position.y;
            // While rising, each step stores its height. The first lower step adds the force and
            // resets the sentinel, so the next step stores again. Heights 10, 9.9, 9.7, 9.4 push
            // on the 9.9 and 9.4 steps, every other step of the descent.
            if (currentHeight < maxHeight)
            {
                // Acceleration mode ignores mass.
                cachedRigidbody.AddForce (Vector3.down * GetAirDownForce (), ForceMode.Acceleration);
                maxHeight = float.MinValue;
            }
            else 
            {
                maxHeight = cachedRigidbody.position.y;
            }
        }

        if (UpdateRotation) cachedRigidbody.MoveRotation(wantedRotation);

        AchievementChecker.CheckAndReportHugeJumpAchievement(cachedRigidbody.position.y);
    }

    /// <summary>
    /// The schemes are created with new in field initializers, so their lifecycle methods are
    /// called here by hand. The controls back-reference is set before teardown and before setup.
    /// Calling this with the same type tears down and re-runs that same object.
    /// </summary>
    void OnControlsChanged()
    {
        if (m_currentControls != null)
        {
            m_currentControls.controls = this;
            m_currentControls.OnDisable();
            m_currentControls.OnDestroy();
        }
        m_currentControls = m_controls[(int)controlsType];
        m_currentControls.controls = this;
        m_currentControls.Awake();
        m_currentControls.Start();
        m_currentControls.OnEnable();
    }

    void OnPause(bool pause)
    {
        if(m_currentControls != null) {
            m_currentControls.OnPause(pause);
        }
    }

    float GetMaxSpeed()
    {
        // Equals MaxSpeed × (1 + modifier).
        return MaxSpeed + MaxSpeed * CaluclateBalancedSpeedModifier ();
    }

	float GetAirDownForce()
	{
		// Equals AirDownForce × (1 − modifier). Costume airTime 1.5, range 1 and multiplier 0.5
		// give a modifier of 0.25, so 40 becomes 30, and a higher airTime means a weaker pull
		// down.
		return AirDownForce - AirDownForce * CaluclateBalancedAirTimeModifier ();
	}

	public float CaluclateBalancedSpeedModifier()
    {
        // Modifier = (costume speed − range) × multiplier; speed 1.2, range 1 and multiplier 0.5
        // give 0.1, so MaxSpeed 25 becomes 27.5.
        float speedModifier = costumes.CurrentCostume.speed;
        speedModifier -= buffsSpeedRange;
        speedModifier *= buffsSpeedMultiplier;

        return speedModifier;
    }
	
	public float CaluclateBalancedAirTimeModifier()
    {
		float airTimeModifier = costumes.CurrentCostume.airTime;
		airTimeModifier -= buffsAirTimeRange;
		airTimeModifier *= buffsAirTimeMultiplier;
		
		return airTimeModifier;
	}
}
