/*
 * Holds one costume prefab's shop data, gameplay stats and sound clips, and plays its sounds.
 * Unlock and ownership flags live in CloudSave under keys built from Id, and each get and set
 * passes an OR merge of local and cloud values. While enabled it keeps idle and swim loops running
 * and crossfades them by a speed it measures from position changes. It also fires one-shot
 * accelerate and slowdown sounds, with a gap between the start and stop thresholds.
 */
using UnityEngine;
using UnityEngine.Serialization;
using CYVATRA;
using elbeRo.Legacy.NGUIExtensions.Base;
using CYVATRA.Game.Dolphin;
using elbeRo.Audio;

[AddComponentMenu("CYVATRA/Dolphin/DolphinCostume")]
public class DolphinCostume : DolphinComponent
{
    [SerializeField]
    int price;
    [SerializeField]
    public bool isNew = true;
    [SerializeField]
    public bool showSparkles;
    [SerializeField]
    public CostumeType type;
    /// <summary>
    /// Every non-null entry is destroyed in Awake.
    /// </summary>
    [SerializeField]
    public Transform[] xmasProps;
    [SerializeField]
    public float airTime = 1f;
    [SerializeField]
    public float speed = 1f;
    [SerializeField]
    public string costumeName;

    [SerializeField]
    SerializedSprite previewImage;
    [SerializeField]
    public bool isVisible = true;
    [SerializeField]
    [EnumFlagMaskAttribute]
    ContentFlag contentFlag = (ContentFlag)(-1);

    [SerializeField]
    public GameObject bubbleTrail;
    [SerializeField]
    public bool emitInAir;

    [SerializeField]
    public AudioClip laugh;
    [SerializeField]
    public AudioClip eatFish;
    [SerializeField]
    public AudioClip yawn;
    [SerializeField]
    public AudioClip choose;
    [SerializeField]
    public AudioClip walkWater;
    [SerializeField]
    public AudioClip frontflip;
    [SerializeField]
    public AudioClip accelerate;
    [SerializeField]
    public AudioClip slowdown;
    [SerializeField]
    public AudioClip idle;
    [SerializeField]
    public AudioClip swimLoop;

    [SerializeField]
    Vector3 polaroidOffset = Vector3.zero;

    [SerializeField]
    System.Collections.Generic.List<ParticleSystem> extraParticles = new System.Collections.Generic.List<ParticleSystem>();

    [SerializeField]
    bool unlockViaVideo;
    [SerializeField]
    bool unlockViaIAP;
    [SerializeField]
    string sku;

    /// <summary>
    /// Part of the CloudSave keys for unlock and purchase state.
    /// </summary>
    public int Id;
    /// <summary>
    /// FormerlySerializedAs keeps values saved under the old field name.
    /// </summary>
    [FormerlySerializedAs("bought")]
    public bool initialyOwned;

    public bool IsSeaAnimal { get { return type == CostumeType.Animal; } }
    /// <summary>
    /// True only when the content flag is enabled and IsUnlocked is true.
    /// </summary>
    public bool IsVisible { get { bool hasEnoughCoins = IsUnlocked; return CYVATRAGame.IsContentEnabled(contentFlag) && hasEnoughCoins; } }
    /// <summary>
    /// A true isVisible field short-circuits, so no CloudSave read happens.
    /// </summary>
    public bool IsUnlocked {get { return isVisible || CYVATRA.CloudSave.GetBool("CostumeUnlocked" + Id, (local, cloud)=>{ return local || cloud; } , false); } set { CYVATRA.CloudSave.SetBool("CostumeUnlocked" + Id, value, (target, cloud)=>{ return target || cloud; }); } }
    /// <summary>
    /// A true initialyOwned short-circuits the CloudSave read.
    /// </summary>
    public bool IsBought { get { return initialyOwned || CYVATRA.CloudSave.GetBool("HasCostume" + Id, (local, cloud)=>{ return local || cloud; } , false); } set { CYVATRA.CloudSave.SetBool("HasCostume" + Id, value, (target, cloud)=>{ return target || cloud; }); } }

    public int Price { get { return price; } }
    public bool CanAfford { get { return CYVATRA.LocalPlayer.HasEnoughCredits(price, MoneyType.Coin); } }

    public SerializedSprite PreviewImage { get { return previewImage; } }

    public bool UnlockViaVideo { get { return unlockViaVideo; } set { unlockViaVideo = value; } }
    public bool UnlockViaIAP { get { return unlockViaIAP; } set { unlockViaIAP = value; } }
    public string Sku { get { return sku; } set { sku = value; } }
    public Vector3 PolaroidOffset { get { return polaroidOffset; } set { polaroidOffset = value; } }
    public System.Collections.Generic.List<ParticleSystem> ExtraParticles { get { return extraParticles; } }

    /// <summary>
    /// Handles from AudioManager.Play for the two loops; null means not playing, which PlayAudio
    /// checks before starting another.
    /// </summary>
    AudioObjectComponent idleAudio;
    AudioObjectComponent swimAudio;
    Vector3 lastPosition;
    float swimVolume;
    bool isMoving;

    /// <summary>
    /// Strips the xmas props from every instance as it wakes.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        int count = xmasProps.Length;
        for (int i = 0; i < count; i++)
        {
            Transform prop = xmasProps[i];
            if (prop)
            {
                Destroy(prop.gameObject);
            }
        }
    }

    protected override void OnEnable ()
    {
        base.OnEnable ();

        // Starts both loops; Update only adjusts their volumes afterwards.
        PlayAudio (DolphinAudio.Idle);
        PlayAudio (DolphinAudio.Swim);
    }

    /// <summary>
    /// Destroying and nulling the handles lets the next OnEnable start fresh loops.
    /// </summary>
    public void OnDisable ()
    {
        if (idleAudio)
        {
            idleAudio.Destroy();
            idleAudio = null;
        }
        if (swimAudio)
        {
            swimAudio.Destroy();
            swimAudio = null;
        }
    }

    public void Update()
    {
        float wantedDelta = Time.deltaTime;
        // Speed comes from the change in position, not from a rigidbody. lastPosition starts at
        // zero, so the first frame can spike; a frame with zero deltaTime is skipped.
        if (wantedDelta <= 0f)
        {
            return;
        }
        Vector3 velocity = (transform.position - lastPosition) / wantedDelta;
        // Speed divided by 10 and clamped, so 5 m/s targets volume 0.5 and anything from 10 m/s up
        // targets 1.
        float wantedSwimVolume = Mathf.Clamp01(velocity.magnitude / 10f);
        float absVelocity = velocity.magnitude;

        // Mathf.Lerp clamps its fraction, so a frame longer than 0.1 s jumps straight to the
        // target volume.
        swimVolume = Mathf.Lerp(swimVolume, wantedSwimVolume, wantedDelta * 10f);
        // The two loop volumes always add up to 1.
        SetIdleVolume(1f - swimVolume);
        SetSwimVolume(swimVolume);

        // Starting above 5 and stopping below 2 leaves a gap, so speeds between 2 and 5 don't
        // retrigger either sound.
        if (absVelocity > 5f && !isMoving)
        {
            isMoving = true;
            PlayAudio (DolphinAudio.Accelerate);
        }
        else if (absVelocity < 2f && isMoving)
        {
            isMoving = false;
            PlayAudio (DolphinAudio.Slowdown);
        }

        lastPosition = transform.position;
    }

    public void PlayAudio(DolphinAudio type)
    {
        // AudioManager is a static class here, so it is always there.
        {
            switch (type)
            {
            case DolphinAudio.Laugh:
                AudioManager.Play (laugh.name, null);
                break;
            case DolphinAudio.EatFish:
                AudioManager.Play (eatFish.name, null);
                break;
            case DolphinAudio.Yawn:
                AudioManager.Play (yawn.name, null);
                break;
            case DolphinAudio.Choose:
                AudioManager.Play (choose.name, null);
                break;
            case DolphinAudio.WalkWater:
                AudioManager.Play (walkWater.name, null);
                break;
            case DolphinAudio.FrontFlip:
                AudioManager.Play (frontflip.name, null);
                break;
            // These four cases play only when their clip is assigned; Idle and Swim also need an
            // empty handle, so repeated calls don't stack loops.
            case DolphinAudio.Accelerate:
                if (accelerate)
                {
                    AudioManager.Play (accelerate.name, null);
                }
                break;
            case DolphinAudio.Slowdown:
                if (slowdown)
                {
                    AudioManager.Play (slowdown.name, null);
                }
                break;
            case DolphinAudio.Idle:
                if (idle && !idleAudio)
                {
                    idleAudio = AudioManager.Play (idle.name, null);
                }
                break;
            case DolphinAudio.Swim:
                if (swimLoop && !swimAudio)
                {
                    swimAudio = AudioManager.Play (swimLoop.name, null);
                }
                break;
            }
        }
    }

    public void PlayChooseAudio()
    {
        PlayAudio(DolphinAudio.Choose);
    }

    public void SetIdleVolume(float volume)
    {
        if (idleAudio)
        {
            // The volume is set on the AudioSource of the object behind the handle.
            idleAudio.GetComponent<AudioSource>().volume = volume;
        }
    }

    public void SetSwimVolume(float volume)
    {
        if (swimAudio)
        {
            swimAudio.GetComponent<AudioSource>().volume = volume;
        }
    }
}
