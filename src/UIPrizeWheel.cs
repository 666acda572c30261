/*
 * Runs a prize wheel the player spins by dragging, then pays a coin or costume reward for the
 * field where it stops. Awake resizes the coin table to the field count, places one anchor per
 * field around the wheel and fills each with an icon and label. Update works as a state machine: a
 * strong drag release starts a decelerating spin with ticker swings and sound, a weak release only
 * coasts, and a finished spin pays out and then opens the reward menu after a delay. Spinning
 * stores a cooldown time under TimeStampKey in player prefs, which the static availability and
 * remaining-time helpers read.
 */
using System;
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.Base;

public class UIPrizeWheel : UIMDSMenu
{
    /// <summary>
    /// Player prefs key for the DateTime when the next spin becomes available; RotateWheel writes
    /// it and IsWheelAvailable and GetRemainingTime read it.
    /// </summary>
    public static string TimeStampKey = "PrizeWheelCooldownTimeStamp";

    [SerializeField]
    private Transform wheel;
    [SerializeField]
    private Transform ticker;
    [SerializeField]
    private Transform tutorialHand;
    [SerializeField]
    private Texture trainerTutorial;
    [SerializeField]
    private Texture trainerNormal;
    [SerializeField]
    private UILabel labelTutorial;
    [SerializeField]
    private UILabel labelNormal;
    [SerializeField]
    private UITexture trainerTextureComponent;

    /// <summary>
    /// Seconds the tutorial hand waits between passes.
    /// </summary>
    [SerializeField]
    private float tutorialCooldownDuration;
    /// <summary>
    /// Seconds one tutorial hand pass lasts, including its fade in and fade out.
    /// </summary>
    [SerializeField]
    private float tutorialMovementDuration;
    /// <summary>
    /// Minimum release speed, in degrees changed over the last dragged frame, for a real spin;
    /// slower releases only coast and pay nothing.
    /// </summary>
    [SerializeField]
    private float rotationThreshold;
    /// <summary>
    /// Limit, in degrees per frame, on the speed a release can give the wheel.
    /// </summary>
    [SerializeField]
    private float maxRotationSpeed;
    /// <summary>
    /// Amount taken off the per-frame speed for each second of spinning; the coast uses it times
    /// slowDecelerateMultiplier.
    /// </summary>
    [SerializeField]
    private float decelerationRate;

    /// <summary>
    /// Also sets the size of coinRewards and anchorPoints, and each field spans 360 / fieldCount
    /// degrees of wheel rotation.
    /// </summary>
    [Tooltip("The amount of fields on the wheel.")]
    [SerializeField]
    private int fieldCount;
    /// <summary>
    /// Distance of each anchor from the wheel centre in the wheel's local space.
    /// </summary>
    [SerializeField]
    private float anchorRadius;
    /// <summary>
    /// Radius for label placement; it is applied to the label's world position, not its local one.
    /// </summary>
    [SerializeField]
    private float labelOffset;

    [Tooltip("The amount in degrees after which the wheel ticks.")]
    [SerializeField]
    private float tickerFrequency;
    /// <summary>
    /// Seconds one ticker swing out and back lasts; tickReturnProgressValue splits it.
    /// </summary>
    [SerializeField]
    private float tickDuration;
    [Range(0, 90)]
    [Tooltip("The amount of degrees the ticker will swing to.")]
    [SerializeField]
    private float tickSwingAngle;
    [SerializeField]
    private SerializedSprite coinSprite;
    [SerializeField]
    private float coinsScale = 1f;
    [SerializeField]
    private float costumesScale = 1f;
    [SerializeField]
    private GameObject labelFont;
    [SerializeField]
    private int labelFontSize;
    /// <summary>
    /// Coins per field index; ResizeCoinRewardArray fits it to fieldCount. The costume fields use
    /// their entry too once all of their costumes are bought.
    /// </summary>
    [SerializeField]
    private int[] coinRewards;
    /// <summary>
    /// Costume ids tried in order for the field at costumeRewardsIndex1; the first one not yet
    /// bought is shown and awarded there.
    /// </summary>
    [SerializeField]
    private int[] costumeRewardsIds1;
    [SerializeField]
    private int costumeRewardsIndex1;
    [SerializeField]
    private int[] costumeRewardsIds2;
    [SerializeField]
    private int costumeRewardsIndex2;

    [SerializeField]
    private AudioObject tickerSound;
    [SerializeField]
    private AudioObject winSound;

    [SerializeField]
    private ParticleSystem coinParticleEffect;
    [SerializeField]
    private ParticleSystem costumeParticleEffect;

    /// <summary>
    /// Seconds between a payout and the reward menu opening.
    /// </summary>
    [SerializeField]
    private float nextMenuDelayDuration;
    [SerializeField]
    private string rewardMenuName;

    /// <summary>
    /// One empty child of the wheel per field; anchor i sits at the centre of field i and holds
    /// that field's sprite and label.
    /// </summary>
    GameObject[] anchorPoints;
    /// <summary>
    /// Slot 0 is the field at costumeRewardsIndex1 and slot 1 the one at costumeRewardsIndex2, so
    /// UpdateCostumeIcons can switch them between costume and coin art.
    /// </summary>
    UISprite[] costumeSprites;
    UILabel[] costumeLabels;

    private float timePassed;

    /// <summary>
    /// Fraction of tickDuration the ticker spends swinging out; the rest is spent swinging back to
    /// 0.
    /// </summary>
    private float tickReturnProgressValue = 0.75f;
    /// <summary>
    /// Value of timePassed at the latest tick, so each swing is timed from it.
    /// </summary>
    private float tickStartTime;

    /// <summary>
    /// Degrees added to the wheel's z angle each frame; the sign gives the direction.
    /// </summary>
    private float currentRotationSpeed;

    /// <summary>
    /// Index of the tickerFrequency-sized sector the wheel angle is in; a change of sector starts a
    /// tick.
    /// </summary>
    private int tickCounter;

    private bool wheelIsSpinning;
    /// <summary>
    /// Set after a weak release; the wheel then coasts slowDecelerateMultiplier times faster to a
    /// stop with no ticks or reward.
    /// </summary>
    private bool wheelIsSpinningSlowly;
    private int slowDecelerateMultiplier = 8;
    /// <summary>
    /// True between drags; the first held frame records the start angles and clears it, and the
    /// release sets it again.
    /// </summary>
    private bool firstTouch = true;

    /// <summary>
    /// Wheel and pointer angles at the start of a drag; the wheel follows the pointer by the change
    /// in pointer angle. lastKnownWheelRotation is the wheel angle before the latest drag frame.
    /// </summary>
    private float startingRotationValue;
    private float startingUserRotation;
    private float lastKnownWheelRotation;

    /// <summary>
    /// Last pointer position seen while held within range.
    /// </summary>
    private Vector2 lastKnownMouseDownPosition;

    private float tutorialCooldownProgress;
    private float tutorialMovementProgress;

    private bool isMovingTutorialHand;

    /// <summary>
    /// Cleared while a spin or coast runs. A coast sets it again when it ends, but after a full
    /// spin only ActivationComplete does.
    /// </summary>
    private bool canSpinWheel = true;
    /// <summary>
    /// Set on activation and cleared by the first touch; once false, the hand finishes its current
    /// pass and is then disabled.
    /// </summary>
    private bool showTutorial = true;

    private float delayProgress;
    /// <summary>
    /// Set at payout so Update counts delayProgress up to nextMenuDelayDuration before opening the
    /// reward menu.
    /// </summary>
    private bool waitForDelay;

    private UIPrizeWheelReward rewardMenu;

    /// <summary>
    /// The order matters: coinRewards must match fieldCount before anchors are built, and anchors
    /// must exist before SetupIcons attaches icons to them.
    /// </summary>
    void Awake()
    {
        ResizeCoinRewardArray();
        CreateAnchorPoints();
        SetupIcons();

        rewardMenu = (UIPrizeWheelReward)MonoBehaviourSingleton<MenuManager>.Instance.GetMenu(rewardMenuName);

        // A stored timestamp equal to DateTime.MinValue, which IsWheelAvailable also treats as
        // available, turns on the free spin button flag.
        if (PlayerPrefsManager.GetObject<DateTime>(TimeStampKey) == DateTime.MinValue)
            PlayerPrefsManager.SetBool(UIPrizeWheelReward.FreeSpinButtonActiveKey, true);
    }

    /// <summary>
    /// The branches run in this order and only one runs per frame: full spin, drag input, slow
    /// coast, then the delay before the reward menu. The anchor loop at the end runs every frame.
    /// </summary>
    void Update()
    { 
        if (wheelIsSpinning)
        {
            timePassed += Time.deltaTime;

            // The deceleration takes the sign of the speed, so it always pulls toward zero; with
            // speed -10, rate 60 and a frame of 0.02 it is -1.2, so the speed becomes -8.8.
            float amountToDecelerate = decelerationRate * Time.deltaTime * (currentRotationSpeed > 0 ? 1 : -1);

            // The spin goes on only while this frame's decrease would not cross zero; the frame
            // where it would ends the spin and pays out.
            if ((currentRotationSpeed > 0 && currentRotationSpeed - amountToDecelerate > 0) ||
                (currentRotationSpeed < 0 && currentRotationSpeed - amountToDecelerate < 0))
            {
                currentRotationSpeed -= amountToDecelerate;
                
                wheel.rotation = Quaternion.Euler(
                    wheel.rotation.eulerAngles.x,
                    wheel.rotation.eulerAngles.y,
                    wheel.rotation.eulerAngles.z + currentRotationSpeed);

                // A tick fires each time the wheel enters a new sector; with a tickerFrequency of
                // 15, turning from 44 to 46 degrees moves the sector from 2 to 3.
                if (Mathf.FloorToInt(Mathf.Abs(wheel.rotation.eulerAngles.z) / tickerFrequency) != tickCounter)
                {
                    tickCounter = Mathf.FloorToInt(Mathf.Abs(wheel.rotation.eulerAngles.z) / tickerFrequency);
                    tickStartTime = timePassed;

                    if (tickerSound)
                        AudioManager.Play(tickerSound);
                }

                // The ticker is not animated while tickCounter is 0.
                if (tickCounter > 0)
                {
                    // value runs 0 to 1 over tickDuration. With 0.75 the ticker swings out over
                    // the first 75% and back over the rest, so 0.875 is halfway back; values past
                    // 1 keep it at 0 because Lerp clamps. It swings against the spin direction.
                    float value = (timePassed - tickStartTime) / tickDuration;
                    float target = 0;

                    if (value < tickReturnProgressValue)
                    {
                        target = Mathf.Lerp(0, currentRotationSpeed > 0 ? -tickSwingAngle : tickSwingAngle, value / tickReturnProgressValue);
                    }
                    else
                    {
                        target = Mathf.Lerp(currentRotationSpeed > 0 ? -tickSwingAngle : tickSwingAngle, 0, (value - tickReturnProgressValue) / (1 - tickReturnProgressValue));
                    }

                    ticker.rotation = Quaternion.Euler(ticker.rotation.eulerAngles.x, ticker.rotation.eulerAngles.y, target);
                }
            }
            else
            {
                // The field is taken from the wheel's z angle; each field covers 360 / fieldCount
                // degrees, so with 8 fields each covers 45 degrees and 100 degrees maps to index
                // 2.
                int index = Mathf.Min(Mathf.FloorToInt(wheel.rotation.eulerAngles.z / (360f / fieldCount)), fieldCount - 1);

                // A costume field awards its first unbought costume; once all of its costumes are
                // bought, that index falls through to its coin amount.
                if (index == costumeRewardsIndex1 && GetUnlockableCostume(costumeRewardsIds1) != null)
                {
                    HandleCostumeReward(GetUnlockableCostume(costumeRewardsIds1));

                    // The effect is moved onto the winning field's anchor before it plays.
                    costumeParticleEffect.gameObject.transform.position = anchorPoints[index].transform.position;
                    costumeParticleEffect.Play();

                }
                else if (index == costumeRewardsIndex2 && GetUnlockableCostume(costumeRewardsIds2) != null)
                {
                    HandleCostumeReward(GetUnlockableCostume(costumeRewardsIds2));

                    costumeParticleEffect.gameObject.transform.position = anchorPoints[index].transform.position;
                    costumeParticleEffect.Play();

                }
                else
                {
                    HandleCoinReward(coinRewards[index]);

                    coinParticleEffect.gameObject.transform.position = anchorPoints[index].transform.position;
                    coinParticleEffect.Play();

                }

                if (winSound)
                    AudioManager.Play(winSound);

                // Resets the spin; canSpinWheel stays false, so input waits for the next
                // ActivationComplete, and waitForDelay hands control to the delay branch.
                timePassed = 0;
                tickCounter = 0;
                currentRotationSpeed = 0;
                wheelIsSpinning = false;
                waitForDelay = true;

            }
        }
        else if(canSpinWheel)
        {
            Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // The wheel is taken to be at the screen centre; a press counts only within 1.5 times
            // the wheel sprite's width of it.
            Vector2 wheelPosition = new Vector2(Screen.width / 2, Screen.height / 2);

            float maxRange = wheel.GetComponent<UISprite>().width * 1.5f;

            if (Input.GetMouseButton(0) && Vector2.Distance(wheelPosition, mousePosition) < maxRange)
            {
                lastKnownMouseDownPosition = mousePosition;

                // Recording both angles on the first frame keeps the wheel's offset to the
                // pointer, so the wheel does not snap to it.
                if (firstTouch) 
                {
                    startingRotationValue = wheel.transform.rotation.eulerAngles.z;
                    startingUserRotation = Mathf.Atan2(mousePosition.y - wheelPosition.y, mousePosition.x - wheelPosition.x) * Mathf.Rad2Deg;

                    firstTouch = false;
                    showTutorial = false;
                }

                // Stored before this frame's rotation, so the release speed is the change over the
                // last held frame.
                lastKnownWheelRotation = wheel.transform.rotation.eulerAngles.z;

                float toTarget = Mathf.Atan2(mousePosition.y - wheelPosition.y, mousePosition.x - wheelPosition.x) * Mathf.Rad2Deg;

                // Wheel at 30 and pointer started at 90, pointer now at 120: the wheel goes to 60.
                float result = startingRotationValue + (toTarget - startingUserRotation);

                wheel.transform.rotation = Quaternion.Euler(0, 0, result);
            }
            else if (!firstTouch)
            {
                firstTouch = true;
                // Release speed is the angle change over the last dragged frame. It is read from
                // eulerAngles, which lie between 0 and 360, so it is wrapped to -180..180 for a
                // drag across 0 degrees.
                float rotationSpeed = Mathf.DeltaAngle(lastKnownWheelRotation, wheel.transform.rotation.eulerAngles.z);

                // The clamped value drives the spin, but the threshold test below uses the
                // unclamped speed.
                currentRotationSpeed = Mathf.Clamp(rotationSpeed, -maxRotationSpeed, maxRotationSpeed);

                if (Vector2.Distance(wheelPosition, lastKnownMouseDownPosition) < maxRange)
                {

                    if (Mathf.Abs(rotationSpeed) > rotationThreshold)
                    {
                        RotateWheel();
                        canSpinWheel = false;
                    }
                    else
                    {
                        // A weak release coasts without a reward and switches the trainer art and
                        // labels from tutorial to normal, only if the tutorial label is still
                        // shown.
                        wheelIsSpinningSlowly = true;
                        canSpinWheel = false;
                        if (labelTutorial.enabled)
                        {
                            trainerTextureComponent.mainTexture = trainerNormal;
                            trainerTextureComponent.width = trainerNormal.width;
                            trainerTextureComponent.height = trainerNormal.height;
                            labelTutorial.enabled = false;
                            labelNormal.enabled = true;
                        }
                    }
                }
            }

            // The hand waits tutorialCooldownDuration, then plays one pass only if showTutorial is
            // still set.
            if (!isMovingTutorialHand)
            {
                tutorialCooldownProgress += Time.deltaTime;
                if (tutorialCooldownProgress > tutorialCooldownDuration)
                {
                    tutorialCooldownProgress = 0.0f;
                    if (showTutorial)
                    {
                        isMovingTutorialHand = true;
                    }
                }
            }
            else
            {
                tutorialMovementProgress += Time.deltaTime;

                // Alpha fades in over the first quarter and out over the last; with a duration of
                // 2 and progress of 0.25 it is 0.5.
                float alpha = 1f;
                if (tutorialMovementProgress / tutorialMovementDuration < 0.25f)
                {
                    alpha = tutorialMovementProgress / (tutorialMovementDuration / 4);
                }
                else if (tutorialMovementProgress / tutorialMovementDuration > 0.75f)
                {
                    alpha = 1 - ((tutorialMovementProgress / tutorialMovementDuration - 0.75f) / 0.25f);
                }
                tutorialHand.GetComponent<UISprite>().alpha = alpha;
                // The hand moves along a half circle of radius maxRange / 2, from the top through
                // the right side to the bottom.
                tutorialHand.localPosition = new Vector3(Mathf.Sin(180f * (tutorialMovementProgress / tutorialMovementDuration) * Mathf.Deg2Rad) * (maxRange / 2), Mathf.Cos(180f * (tutorialMovementProgress / tutorialMovementDuration) * Mathf.Deg2Rad) * (maxRange / 2), 0);

                if (tutorialMovementProgress > tutorialMovementDuration)
                {
                    tutorialMovementProgress = 0.0f;
                    tutorialHand.GetComponent<UISprite>().alpha = 0;
                    if (!showTutorial)
                    {
                        tutorialHand.GetComponent<UISprite>().enabled = false;
                    }

                    isMovingTutorialHand = false;
                }
            }
        }
        else if (wheelIsSpinningSlowly)
        {
            // The coast slows slowDecelerateMultiplier times faster than a full spin and plays no
            // ticks.
            float amountToDecelerate = decelerationRate * slowDecelerateMultiplier * Time.deltaTime * (currentRotationSpeed > 0 ? 1 : -1);

            if ((currentRotationSpeed > 0 && currentRotationSpeed - amountToDecelerate > 0) ||
                (currentRotationSpeed < 0 && currentRotationSpeed - amountToDecelerate < 0))
            {
                currentRotationSpeed -= amountToDecelerate;

                wheel.rotation = Quaternion.Euler(
                    wheel.rotation.eulerAngles.x,
                    wheel.rotation.eulerAngles.y,
                    wheel.rotation.eulerAngles.z + currentRotationSpeed);
            }
            else
            {
                // The coast has ended, so dragging is allowed again with no reward.
                wheelIsSpinningSlowly = false;
                canSpinWheel = true;
            }
        }
        else if(waitForDelay)
        {
            delayProgress += Time.deltaTime;

            if(delayProgress > nextMenuDelayDuration)
            {
                delayProgress = 0;
                waitForDelay = false;
                // The reward menu's content was already set through SetReward at payout.
                MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(rewardMenuName, null);
            }
        }

        // The icons are children of anchors that turn with the wheel; resetting their world
        // rotation every frame keeps them upright.
        for (int i = 0; i < anchorPoints.Length; i++)
        {
            anchorPoints[i].GetComponentInChildren<UISprite>().gameObject.transform.rotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Starts a full spin and commits the cooldown: it resets the tick and tutorial timers, hides
    /// the hand and stores now plus CooldownMinutes under TimeStampKey.
    /// </summary>
    private void RotateWheel()
    {
        timePassed = 0;
        tickCounter = 0;

        tutorialCooldownProgress = 0;
        tutorialMovementProgress = 0;

        wheelIsSpinning = true;

        tutorialHand.GetComponent<UISprite>().enabled = false;

        // A stored free spin is used up only when the timer alone would not allow this spin.
        if (!IsWheelAvailable() && PlayerPrefsManager.GetBool(UIPrizeWheelReward.FreeSpinAvailableKey))
            PlayerPrefsManager.SetBool(UIPrizeWheelReward.FreeSpinAvailableKey, false);

        // Local time is stored, and IsWheelAvailable compares it with local time too.
        DateTime time = DateTime.Now;
        time = time.AddMinutes(UIPrizeWheelCountdown.CooldownMinutes);
        PlayerPrefsManager.SetObject(TimeStampKey, time);
    }

    /// <summary>
    /// Anchor i sits at angle (i + 0.5) * 360 / fieldCount, measured clockwise from the top; with 8
    /// fields anchor 0 is at 22.5 degrees.
    /// </summary>
    private void CreateAnchorPoints()
    {
        anchorPoints = new GameObject[fieldCount];
        
        float arcLenght = (2 * Mathf.PI) / fieldCount;

        for (int i = 0; i < fieldCount; i++)
        {
            GameObject anchorPoint = new GameObject();
            anchorPoint.name = i.ToString();
            anchorPoint.transform.parent = wheel.transform;
            anchorPoint.transform.localPosition = new Vector3(Mathf.Sin(i * arcLenght + arcLenght / 2) * anchorRadius, Mathf.Cos(i * arcLenght + arcLenght / 2) * anchorRadius, 0);
            anchorPoints[i] = anchorPoint;
        }
    }

    /// <summary>
    /// Gives each anchor a sprite and a label one depth above the wheel sprite. Coin fields are
    /// filled here; the sprites and labels of the two costume fields are kept and filled by
    /// UpdateCostumeIcons.
    /// </summary>
    private void SetupIcons()
    {
        costumeSprites = new UISprite[2];
        costumeLabels = new UILabel[2];

        int depth = wheel.GetComponent<UISprite>().depth + 1;

        float arcLenght = (2 * Mathf.PI) / fieldCount;

        for (int i = 0; i < anchorPoints.Length; i++)
        {
            GameObject spriteObject = new GameObject();
            spriteObject.name = "Sprite";
            spriteObject.transform.parent = anchorPoints[i].transform;
            UISprite sprite = spriteObject.AddComponent<UISprite>();
            sprite.SetAnchor(anchorPoints[i]);
            sprite.depth = depth;
            sprite.type = UIBasicSprite.Type.Tiled;

            GameObject textObject = new GameObject();
            textObject.name = "Label";
            textObject.transform.parent = anchorPoints[i].transform;
            UILabel label = textObject.AddComponent<UILabel>();
            label.depth = depth;
            label.bitmapFont = labelFont.GetComponent<UIFont>();
            label.fontSize = labelFontSize;
            label.width = 200;
            textObject.transform.position = new Vector3(Mathf.Sin(i * arcLenght + arcLenght / 2) * labelOffset, Mathf.Cos(i * arcLenght + arcLenght / 2) * labelOffset, 0);
            // Turns each label to follow its field, using integer division; with 8 fields, field 1
            // gets -(45 / 2) - 45 = -22 - 45 = -67 degrees.
            textObject.transform.rotation = Quaternion.Euler(0, 0, -(360/ anchorPoints.Length /2) - (i * (360 / anchorPoints.Length)));
            anchorPoints[i].transform.localScale = Vector3.one;



            // Coin fields show the coin sprite at its atlas size, scaled by coinsScale, with their
            // coin amount as text.
            if (i != costumeRewardsIndex1 && i != costumeRewardsIndex2)
            {
                sprite.width = coinSprite.atlas.GetSprite(coinSprite.spriteName).width;
                sprite.height = coinSprite.atlas.GetSprite(coinSprite.spriteName).height;
                sprite.atlas = coinSprite.atlas;
                sprite.spriteName = coinSprite.spriteName;

                label.text = coinRewards[i].ToString();
                anchorPoints[i].GetComponentInChildren<UISprite>().gameObject.transform.localScale = new Vector3(coinsScale, coinsScale, 1);
            }
            else if(i == costumeRewardsIndex1)
            {
                costumeSprites[0] = sprite;
                costumeLabels[0] = label;
            }
            else if (i == costumeRewardsIndex2)
            {
                costumeSprites[1] = sprite;
                costumeLabels[1] = label;
            }
        }

        UpdateCostumeIcons();
    }

    /// <summary>
    /// Runs at setup and on every activation, so each costume field shows its next unbought costume
    /// or, once all are bought, the coin sprite and that index's coin amount. Label text is written
    /// only in the coin case.
    /// </summary>
    private void UpdateCostumeIcons()
    {
        DolphinCostume costume1 = GetUnlockableCostume(costumeRewardsIds1);
        DolphinCostume costume2 = GetUnlockableCostume(costumeRewardsIds2);

        if (costume1 != null)
        {
            UIAtlas atlas = costume1.PreviewImage.atlas;
            string sprite = costume1.PreviewImage.spriteName;
            costumeSprites[0].width = atlas.GetSprite(sprite).width;
            costumeSprites[0].height = atlas.GetSprite(sprite).height;
            costumeSprites[0].atlas = atlas;
            costumeSprites[0].spriteName = sprite;
            costumeSprites[0].gameObject.transform.localScale = new Vector3(costumesScale, costumesScale, 1);
        }
        else
        {
            costumeSprites[0].width = coinSprite.atlas.GetSprite(coinSprite.spriteName).width;
            costumeSprites[0].height = coinSprite.atlas.GetSprite(coinSprite.spriteName).height;
            costumeSprites[0].atlas = coinSprite.atlas;
            costumeSprites[0].spriteName = coinSprite.spriteName;
            costumeSprites[0].gameObject.transform.localScale = new Vector3(coinsScale, coinsScale, 1);
            costumeLabels[0].text = coinRewards[costumeRewardsIndex1].ToString();
        }

        if (costume2 != null)
        {
            UIAtlas atlas = costume2.PreviewImage.atlas;
            string sprite = costume2.PreviewImage.spriteName;
            costumeSprites[1].width = atlas.GetSprite(sprite).width;
            costumeSprites[1].height = atlas.GetSprite(sprite).height;
            costumeSprites[1].atlas = atlas;
            costumeSprites[1].spriteName = sprite;
            costumeSprites[1].gameObject.transform.localScale = new Vector3(costumesScale, costumesScale, 1);
        }
        else
        {
            costumeSprites[1].width = coinSprite.atlas.GetSprite(coinSprite.spriteName).width;
            costumeSprites[1].height = coinSprite.atlas.GetSprite(coinSprite.spriteName).height;
            costumeSprites[1].atlas = coinSprite.atlas;
            costumeSprites[1].spriteName = coinSprite.spriteName;
            costumeSprites[1].gameObject.transform.localScale = new Vector3(coinsScale, coinsScale, 1);
            costumeLabels[1].text = coinRewards[costumeRewardsIndex2].ToString();
        }
    }

    /// <summary>
    /// Returns the first costume in list order that is not bought, or null when all are bought or
    /// the list is empty.
    /// </summary>
    private DolphinCostume GetUnlockableCostume(int[] costumeIds)
    {
        for (int i = 0; i < costumeIds.Length; i++)
        {
            DolphinCostume costume = MonoBehaviourSingleton<CostumeManager>.Instance.GetCostume(costumeIds[i]);
            
            if (!costume.IsBought)
                return costume;
        }

        return null;
    }

    /// <summary>
    /// Copies coinRewards into an array of fieldCount entries: extra old entries are dropped and
    /// missing ones become 0, so 6 rewards with 8 fields leaves indexes 6 and 7 at 0.
    /// </summary>
    private void ResizeCoinRewardArray()
    {
        int[] oldArray = coinRewards;
        coinRewards = new int[fieldCount];

        for (int i = 0; i < coinRewards.Length; i++)
        {
            if (i < oldArray.Length)
            {
                coinRewards[i] = oldArray[i];
            }
            else
            {
                coinRewards[i] = 0;
            }
        }
    }

    /// <summary>
    /// Credits the coins, then hands the coin sprite, true and the amount to the reward menu, where
    /// the costume case passes false and 0.
    /// </summary>
    private void HandleCoinReward(int coins)
    {
        CYVATRA.LocalPlayer.AddCredits(coins, MoneyType.Coin);

        rewardMenu.SetReward(coinSprite.atlas, coinSprite.spriteName, true, coins);
    }

    /// <summary>
    /// Buys, activates and selects the costume in one step; once it is bought, GetUnlockableCostume
    /// skips it on later spins.
    /// </summary>
    private void HandleCostumeReward(DolphinCostume costume)
    {
        MonoBehaviourSingleton<CostumeManager>.Instance.BuyCostume(costume.Id);
        MonoBehaviourSingleton<CostumeManager>.Instance.ActivateCostume(costume.Id);
        MonoBehaviourSingleton<CostumeManager>.Instance.SelectCostume(costume.Id);
        rewardMenu.SetReward(costume.PreviewImage.atlas, costume.PreviewImage.spriteName, false, 0);
    }

    /// <summary>
    /// Restores the tutorial trainer art at its texture size and the tutorial label; a weak release
    /// in Update switches them back.
    /// </summary>
    private void ResetTrainerTexture()
    {
        trainerTextureComponent.mainTexture = trainerTutorial;
        trainerTextureComponent.width = trainerTutorial.width;
        trainerTextureComponent.height = trainerTutorial.height;
        labelTutorial.enabled = true;
        labelNormal.enabled = false;
    }

    /// <summary>
    /// Each opening resets the wheel angle, brings back the hand invisible until its first pass,
    /// and refreshes the costume icons. Spinning is re-enabled only in ActivationComplete.
    /// </summary>
    protected override void OnActivate()
    {
        base.OnActivate();

        wheel.rotation = Quaternion.identity;
        tutorialHand.GetComponent<UISprite>().alpha = 0;
        tutorialHand.GetComponent<UISprite>().enabled = true;
        showTutorial = true;
        ResetTrainerTexture();

        // anchorPoints stays null until Awake has built it.
        if(anchorPoints != null)
            UpdateCostumeIcons();

    }

    /// <summary>
    /// Returns true when the stored time is DateTime.MinValue, lies in the past, or has minute and
    /// second components of the gap both at 0, as with 0.4 seconds left.
    /// </summary>
    public static bool IsWheelAvailable()
    {
        DateTime now = DateTime.Now;
        DateTime time = PlayerPrefsManager.GetObject<DateTime>(TimeStampKey);

        TimeSpan dif = time - now;

        if (time == DateTime.MinValue || time < now || (dif.Minutes == 0 && dif.Seconds == 0))
            return true;

        return false;
    }

    /// <summary>
    /// Drag input is allowed only once the menu's activation has finished.
    /// </summary>
    public override void ActivationComplete(Action<Menu> onComplete)
    {
        base.ActivationComplete(onComplete);

        canSpinWheel = true;
    }

    /// <summary>
    /// Formats the gap to the stored time as mm:ss from its minute and second components, each
    /// padded to two digits; 7 minutes 5 seconds gives 07:05.
    /// </summary>
    public static string GetRemainingTime()
    {
        DateTime now = DateTime.Now;
        DateTime time = PlayerPrefsManager.GetObject<DateTime>(TimeStampKey);

        TimeSpan dif = time - now;

            string minutes = dif.Minutes < 10 ? "0" + dif.Minutes : dif.Minutes.ToString();
            string seconds = dif.Seconds < 10 ? "0" + dif.Seconds : dif.Seconds.ToString();

        return minutes + ":" + seconds;

    }
}
