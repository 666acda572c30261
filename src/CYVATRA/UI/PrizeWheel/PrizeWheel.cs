/*
 * Runs a drag-to-spin prize wheel menu. On wake it pads the coin table to fieldCount, places one
 * anchor per field on a circle inside the wheel, and hangs a sprite and a label on each anchor.
 * Each frame, Update runs at most one of four states in this priority: a fast spin that slows
 * down, ticks the pointer and pays out the field under the final angle; idle input, where dragging
 * turns the wheel and a release starts either a spin or a short drift; that slow drift; and a
 * delay before the reward menu opens. A spin writes a cooldown end time to PlayerPrefs, which the
 * static IsWheelAvailable and GetRemainingTime read back.
 */
using UnityEngine;
using System;
using elbeRo.Legacy.NGUIExtensions.Base;

namespace CYVATRA.UI.PrizeWheel
{
    public class PrizeWheel : UIMDSMenu
    {
        /// <summary>
        /// PlayerPrefs key for the DateTime at which the cooldown ends; Awake and IsWheelAvailable
        /// treat a DateTime.MinValue read as no stored value.
        /// </summary>
        public static string TimeStampKey = "PrizeWheelCooldownTimeStamp";

        [SerializeField] private Transform wheel;
        [SerializeField] private Transform ticker;
        [SerializeField] private Transform tutorialHand;

        [SerializeField] private Texture trainerTutorial;
        [SerializeField] private Texture trainerNormal;
        [SerializeField] private UILabel labelTutorial;
        [SerializeField] private UILabel labelNormal;
        [SerializeField] private UITexture trainerTextureComponent;

        /// <summary>
        /// Seconds of idle time between tutorial-hand sweeps.
        /// </summary>
        [SerializeField] private float tutorialCooldownDuration;
        /// <summary>
        /// Seconds one tutorial-hand sweep takes, fades included.
        /// </summary>
        [SerializeField] private float tutorialMovementDuration;
        /// <summary>
        /// Degrees the wheel must have turned in the last dragged frame for a release to start a
        /// full spin; smaller throws only drift.
        /// </summary>
        [SerializeField] private float rotationThreshold;
        /// <summary>
        /// Caps the starting per-frame speed of a throw, in both directions.
        /// </summary>
        [SerializeField] private float maxRotationSpeed;
        /// <summary>
        /// Per-frame speed, in degrees, removed each second while spinning; the slow drift uses
        /// slowDecelerateMultiplier times this.
        /// </summary>
        [SerializeField] private float decelerationRate;
        [Tooltip("The amount of fields on the wheel.")] [SerializeField] private int fieldCount;
        /// <summary>
        /// Local distance of each anchor from the wheel centre.
        /// </summary>
        [SerializeField] private float anchorRadius;
        /// <summary>
        /// World-space distance of each label from the origin, applied along the same field-centre
        /// angle as its anchor.
        /// </summary>
        [SerializeField] private float labelOffset;
        [Tooltip("The amount in degrees after which the wheel ticks.")] [SerializeField] private float tickerFrequency;
        [SerializeField] private float tickDuration;
        [Tooltip("The amount of degrees the ticker will swing to.")] [SerializeField] [Range(0, 90)] private float tickSwingAngle;
        [SerializeField] private float coinsScale = 1f;
        [SerializeField] private float costumesScale = 1f;

        [SerializeField] private SerializedSprite coinSprite;
        [SerializeField] private GameObject labelFont;
        [SerializeField] private int labelFontSize;

        /// <summary>
        /// Coin amount per field, indexed by field; Awake resizes it to fieldCount. The costume
        /// fields also use their entry once no unbought costume is left.
        /// </summary>
        [SerializeField] private int[] coinRewards;
        /// <summary>
        /// Candidate costume ids for the field at costumeRewardsIndex1; the first one not yet
        /// bought is shown and awarded.
        /// </summary>
        [SerializeField] private int[] costumeRewardsIds1;
        [SerializeField] private int costumeRewardsIndex1;
        /// <summary>
        /// Candidate costume ids for the field at costumeRewardsIndex2, handled the same way.
        /// </summary>
        [SerializeField] private int[] costumeRewardsIds2;
        [SerializeField] private int costumeRewardsIndex2;

        [SerializeField] private AudioObject tickerSound;
        [SerializeField] private AudioObject winSound;

        [SerializeField] private ParticleSystem coinParticleEffect;
        [SerializeField] private ParticleSystem costumeParticleEffect;

        [SerializeField] private float nextMenuDelayDuration;
        [SerializeField] private string rewardMenuName;

        /// <summary>
        /// One anchor per field, each a child of the wheel, so icons and labels turn with it.
        /// </summary>
        private GameObject[] anchorPoints;
        /// <summary>
        /// Two entries: slot 0 for the field at costumeRewardsIndex1, slot 1 for
        /// costumeRewardsIndex2.
        /// </summary>
        private UISprite[] costumeSprites;
        private UILabel[] costumeLabels;

		private float timePassed;
        private float tickStartTime;
        private float currentRotationSpeed;
        /// <summary>
        /// Fraction of tickDuration the ticker spends swinging out; the rest swings it back to 0.
        /// </summary>
        private float tickReturnProgressValue = 0.75f;
        /// <summary>
        /// Index of the tickerFrequency-sized sector the wheel angle was last in; a change fires a
        /// tick.
        /// </summary>
        private int tickCounter;
        private bool wheelIsSpinning;

        /// <summary>
        /// True while no drag is in progress: set false on press and true again on release.
        /// </summary>
        private bool firstTouch = true;
        /// <summary>
        /// Wheel angle at press; a drag sets the wheel to this plus the pointer's turn since the
        /// press.
        /// </summary>
        private float startingRotationValue;
        private float startingUserRotation;
        /// <summary>
        /// Wheel angle at the start of the last dragged frame; its difference to the current angle
        /// at release is the throw speed.
        /// </summary>
        private float lastKnownWheelRotation;
        private Vector2 lastKnownMouseDownPosition;
		/// <summary>
		/// Gates drag input; false from a throw until the drift ends or the menu finishes
		/// activating again.
		/// </summary>
		private bool canSpinWheel = true;

		private bool showTutorial = true;
        private float tutorialCooldownProgress;
        private float tutorialMovementProgress;
        private bool isMovingTutorialHand;

        private float delayProgress;
        private bool waitForDelay;

        private PrizeWheelReward rewardMenu;

        /// <summary>
        /// Makes the slow drift brake eight times harder than a full spin.
        /// </summary>
        private int slowDecelerateMultiplier = 8;
        private bool wheelIsSpinningSlowly;

        protected override void Awake()
        {
            base.Awake();

            // Must run before CreateAnchorPoints and SetupIcons, which index coinRewards by field.
            ResizeCoinRewardArray();

            // SetupIcons walks anchorPoints, so the anchors must exist first.
            CreateAnchorPoints();

            SetupIcons();

            // The cast requires the menu with this name to be a PrizeWheelReward.
            rewardMenu = (PrizeWheelReward)MonoBehaviourSingleton<MenuManager>.Instance.GetMenu(rewardMenuName);

            //No cooldown timestamp stored yet, so this is a fresh load
            if (PlayerPrefsManager.GetObject<DateTime>(TimeStampKey) == DateTime.MinValue)
            {
                //Activate the free spinner button on the reward menu
                PlayerPrefsManager.SetBool(PrizeWheelReward.FreeSpinButtonActiveKey, true);
            }
        }


        /// <summary>
        /// Runs at most one branch per frame (fast spin, idle input with tutorial, slow drift, or
        /// reward delay), then keeps every icon upright.
        /// </summary>
        public override void Update()
        {
			base.Update();

			if (wheelIsSpinning)
			{
				timePassed += Time.deltaTime;

				// The braking amount takes the sign of the speed, so it pulls the speed toward
				// zero in either direction; e.g. a rate of 60 at 1/60 s per frame removes 1 degree
				// from the per-frame speed.
				float tempDeceleration = decelerationRate * Time.deltaTime * (currentRotationSpeed > 0 ? 1 : -1);
				// Keeps spinning only while the next step would not cross zero; on the frame it
				// would, the spin ends and the prize is paid instead.
				if ((currentRotationSpeed > 0 && currentRotationSpeed - tempDeceleration > 0) || (currentRotationSpeed < 0 && currentRotationSpeed - tempDeceleration < 0))
				{
					currentRotationSpeed -= tempDeceleration;
					wheel.rotation = Quaternion.Euler(wheel.rotation.eulerAngles.x, wheel.rotation.eulerAngles.y, wheel.rotation.eulerAngles.z + currentRotationSpeed);

					// eulerAngles.z lies in [0, 360), so with tickerFrequency 15 an angle of 47 is
					// sector 3; entering a new sector restarts the ticker swing and plays the
					// sound.
					if (Mathf.FloorToInt(Mathf.Abs(wheel.rotation.eulerAngles.z) / tickerFrequency) != tickCounter)
					{
						tickCounter = Mathf.FloorToInt(Mathf.Abs(wheel.rotation.eulerAngles.z) / tickerFrequency);
						tickStartTime = timePassed;

						if (tickerSound)
						{
							AudioManager.Play(tickerSound);
						}
					}

					// No swing is animated while the wheel sits in sector zero.
					if (tickCounter > 0)
					{
						// Example: tickDuration 0.2 and 0.1 s since the tick give progress 0.5,
						// below 0.75, so the ticker is two thirds of the way out.
						float tickProgress = (timePassed - tickStartTime) / tickDuration;
						float currentAngle = 0;

						if (tickProgress < tickReturnProgressValue)
						{
							// The swing opposes the spin: a negative angle for positive speed,
							// positive for negative.
							currentAngle = Mathf.Lerp(0, (currentRotationSpeed > 0 ? -tickSwingAngle : tickSwingAngle), tickProgress / tickReturnProgressValue);
						}
						else
						{
							// Mathf.Lerp clamps t, so once progress passes 1 the ticker rests at 0
							// until the next tick.
							currentAngle = Mathf.Lerp((currentRotationSpeed > 0 ? -tickSwingAngle : tickSwingAngle), 0, (tickProgress - tickReturnProgressValue) / (1 - tickReturnProgressValue));
						}

						ticker.rotation = Quaternion.Euler(ticker.rotation.eulerAngles.x, ticker.rotation.eulerAngles.y, currentAngle);
					}
				}
				else
				{
					// Each field spans 360 / fieldCount degrees: with fieldCount 8 each field spans
					// 45 degrees, so z = 100 gives index 2.
					int index = Mathf.Min(Mathf.FloorToInt(wheel.rotation.eulerAngles.z / (360f / fieldCount)), fieldCount - 1);
					// A costume field awards a costume only while an unbought one remains;
					// otherwise it falls through to that index's coin amount, matching the coin
					// icon UpdateCostumeIcons shows there.
					if (index == costumeRewardsIndex1 && GetUnlockableCostume(costumeRewardsIds1) != null)
					{
						HandleCostumeReward(GetUnlockableCostume(costumeRewardsIds1));
						// The anchor's world position places the effect on the winning field as it
						// appears on screen.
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
					{
						AudioManager.Play(winSound);
					}

					// Clears the spin state but leaves canSpinWheel false, so the delay branch
					// runs on the following frames.
					timePassed = 0;
                    tickCounter = 0;
					currentRotationSpeed = 0;
					wheelIsSpinning = false;

                    waitForDelay = true;
                }
			}
			else if(canSpinWheel)
			{
                // Input.mousePosition is in screen pixels, so the centre and radius tests work in
                // pixels.
                Vector2 tempMouseDownPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                Vector2 screenCenter = new Vector2(Screen.width / 2, Screen.height / 2);
                // The touch area is a circle around the screen centre whose radius is 1.5 times
                // the wheel texture width.
                float clickableRadius = wheel.GetComponent<UITexture>().width * 1.5f;

                if (Input.GetMouseButton(0) && Vector2.Distance(screenCenter, tempMouseDownPosition) < clickableRadius)
				{
					lastKnownMouseDownPosition = tempMouseDownPosition;

					//Determine what to do on first touch
					if (firstTouch)
					{
						// Records both angles at press so later frames turn the wheel by how far
						// the pointer has turned around the centre, not to the pointer's absolute
						// angle.
						startingRotationValue = wheel.rotation.eulerAngles.z;
						startingUserRotation = Mathf.Atan2(tempMouseDownPosition.y - screenCenter.y, tempMouseDownPosition.x - screenCenter.x) * Mathf.Rad2Deg;
						firstTouch = false;
						// Any touch on the wheel stops further tutorial sweeps from starting.
						showTutorial = false;
					}

					//Determine actual rotating behaviour of wheel
					lastKnownWheelRotation = wheel.rotation.eulerAngles.z;

					float tempUserRotation = Mathf.Atan2(tempMouseDownPosition.y - screenCenter.y, tempMouseDownPosition.x - screenCenter.x) * Mathf.Rad2Deg;
					// Example: wheel at 30 on press with the pointer at 90 degrees; the pointer
					// now at 60 gives 30 + (60 - 90) = 0.
					float tempCalculatedRotation = startingRotationValue + (tempUserRotation - startingUserRotation);

					wheel.rotation = Quaternion.Euler(0, 0, tempCalculatedRotation);
				}
				else if (!firstTouch)
				{
					//Determine what to do after mouse released
					firstTouch = true;

					// DeltaAngle wraps across 0/360, e.g. from 350 to 5 gives 15 rather than -345.
					float tempRotationDelta = Mathf.DeltaAngle(lastKnownWheelRotation, wheel.rotation.eulerAngles.z);

					//Determine actual rotating behaviour of wheel; spin fast or slow
					currentRotationSpeed = Mathf.Clamp(tempRotationDelta, -maxRotationSpeed, maxRotationSpeed);
					if (Vector2.Distance(screenCenter, lastKnownMouseDownPosition) < clickableRadius)
					{
						// A throw faster than rotationThreshold per frame starts the real spin and
						// payout; a slower one only drifts to a stop and then reopens input.
						if (Mathf.Abs(tempRotationDelta) > rotationThreshold)
						{
							RotateWheel();

							canSpinWheel = false;
						}
						else
						{
							wheelIsSpinningSlowly = true;

							canSpinWheel = false;

							// A weak throw also swaps the trainer from tutorial to normal art,
							// once per activation.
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

                //Show tutorial if necessary
                if (!isMovingTutorialHand)
                {
                    // Counts idle time between sweeps; after a touch turns showTutorial off the
                    // count continues, but no new sweep starts.
                    tutorialCooldownProgress += Time.deltaTime;

                    if (tutorialCooldownProgress > tutorialCooldownDuration)
                    {
                        tutorialCooldownProgress = 0;

                        if (showTutorial)
                        {
                            isMovingTutorialHand = true;
                        }
                    }
                }
                else
                {
                    tutorialMovementProgress += Time.deltaTime;

                    //Fade tutorial in or out
                    float newAlpha = 1;
                    // Alpha ramps from 0 to 1 over the first quarter, holds, then falls back over
                    // the last quarter; e.g. progress 0.875 gives 1 - 0.125 / 0.25 = 0.5.
                    if (tutorialMovementProgress / tutorialMovementDuration < 0.25f)
                    {
                        //Fade in
                        newAlpha = tutorialMovementProgress / (tutorialMovementDuration / 4);
                    }
                    else if (tutorialMovementProgress / tutorialMovementDuration > 0.75)
                    {
                        //Fade out
                        newAlpha = 1 - ((tutorialMovementProgress / tutorialMovementDuration - 0.75f) / 0.25f);
                    }
                    tutorialHand.GetComponent<UISprite>().alpha = newAlpha;

                    //Move tutorial around
                    tutorialHand.localPosition = new Vector3(Mathf.Sin(180 * (tutorialMovementProgress / tutorialMovementDuration) * Mathf.Deg2Rad) * (clickableRadius / 2), 
                                                             Mathf.Cos(180 * (tutorialMovementProgress / tutorialMovementDuration) * Mathf.Deg2Rad) * (clickableRadius / 2), 
                                                             0);

                    // Ends a sweep; the hand is disabled only if a touch has since turned the
                    // tutorial off.
                    if (tutorialMovementProgress > tutorialMovementDuration)
                    {
                        tutorialMovementProgress = 0;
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
				// Same braking as the fast spin but slowDecelerateMultiplier times stronger, with
				// no ticks and no payout.
				float tempDeceleration = decelerationRate * slowDecelerateMultiplier * Time.deltaTime * (currentRotationSpeed > 0 ? 1 : -1);
				if ((currentRotationSpeed > 0 && currentRotationSpeed - tempDeceleration > 0) || (currentRotationSpeed < 0 && currentRotationSpeed - tempDeceleration < 0))
				{
					currentRotationSpeed -= tempDeceleration;
					wheel.rotation = Quaternion.Euler(wheel.rotation.eulerAngles.x, wheel.rotation.eulerAngles.y, wheel.rotation.eulerAngles.z + currentRotationSpeed);
				}
				else
				{
					// Drift over: input reopens for another throw.
					wheelIsSpinningSlowly = false;
					canSpinWheel = true;
				}
			}
            else if (waitForDelay)
            {
                delayProgress += Time.deltaTime;
                // The reward menu opens only after nextMenuDelayDuration seconds, so the win
                // effect plays first.
                if (delayProgress > nextMenuDelayDuration)
                {
                    delayProgress = 0;
                    waitForDelay = false;

                    //Go to next menu to show reward
                    MenuManager.Instance.ActivateMenu(rewardMenuName);
                }
            }

            //Make sure icons stay upright
            for (int i = 0; i < anchorPoints.Length; i++)
            {
                // Anchors turn with the wheel, so each icon's world rotation is reset every frame;
                // labels are not reset and keep their angle relative to the wheel.
                anchorPoints[i].GetComponentInChildren<UISprite>().gameObject.transform.rotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// Starts the fast spin, clears tutorial timers, and starts a new cooldown.
        /// </summary>
        private void RotateWheel()
        {
            timePassed = 0;
            tickCounter = 0;
            tutorialCooldownProgress = 0;
            tutorialMovementProgress = 0;
            wheelIsSpinning = true;

            tutorialHand.GetComponent<UISprite>().enabled = false;

            // If the cooldown has not expired and a free spin is flagged, the flag is cleared, so
            // this spin uses it up.
            if (!IsWheelAvailable() && PlayerPrefsManager.GetBool(PrizeWheelReward.FreeSpinAvailableKey))
            {
                PlayerPrefsManager.SetBool(PrizeWheelReward.FreeSpinAvailableKey, false);
            }

            //Activate new cooldown timestamp
            DateTime tempDateTime = System.DateTime.Now;
            // Stored as local time plus the cooldown; IsWheelAvailable compares it against
            // DateTime.Now.
            tempDateTime = tempDateTime.AddMinutes(PrizeWheelCountdown.CooldownMinutes);
            PlayerPrefsManager.SetObject(TimeStampKey, tempDateTime);
        }

        private void CreateAnchorPoints()
        {		
			//Resize array and clear anchor points
            anchorPoints = new GameObject[fieldCount];

			// Example: fieldCount 8 gives 45-degree fields; anchor i sits at i * 45 + 22.5
			// degrees, clockwise from the top, in the middle of its field.
			float tempSplitAngle = (2 * Mathf.PI) / fieldCount;
			for (int i = 0; i < fieldCount; i++)
			{
				GameObject tempAnchor = new GameObject();
				tempAnchor.name = i.ToString();
				tempAnchor.layer = wheel.gameObject.layer;
				// Parenting to the wheel makes each anchor rotate with it.
				tempAnchor.transform.parent = wheel;

				tempAnchor.transform.localPosition = new Vector3(Mathf.Sin(i * tempSplitAngle + tempSplitAngle / 2) * anchorRadius, Mathf.Cos(i * tempSplitAngle + tempSplitAngle / 2) * anchorRadius, 0);

				anchorPoints[i] = tempAnchor;
			}
		}

        private void SetupIcons()
        {
			//Clear old info
			costumeSprites = new UISprite[2];
			costumeLabels = new UILabel[2];

            //Setup info on anchorpoints
            int tempDepth = wheel.GetComponent<UITexture>().depth + 1;

            float tempSplitAngle = (2 * Mathf.PI) / fieldCount;

			for (int i = 0; i < anchorPoints.Length; i++)
            {
                GameObject tempSpriteObject = new GameObject();
                tempSpriteObject.name = "Sprite";
                tempSpriteObject.layer = anchorPoints[i].layer;
                tempSpriteObject.transform.parent = anchorPoints[i].transform;

                UISprite tempSpriteComponent = tempSpriteObject.AddComponent<UISprite>();
                tempSpriteComponent.SetAnchor(anchorPoints[i]);
                tempSpriteComponent.depth = tempDepth;
                tempSpriteComponent.type = UIBasicSprite.Type.Tiled;

                GameObject tempLabelObject = new GameObject();
                tempLabelObject.name = "Label";
                tempLabelObject.layer = anchorPoints[i].layer;
                tempLabelObject.transform.parent = anchorPoints[i].transform;
                
                UILabel tempLabelComponent = tempLabelObject.AddComponent<UILabel>();
                tempLabelComponent.depth = tempDepth;
                tempLabelComponent.bitmapFont = labelFont.GetComponent<UIFont>();
                tempLabelComponent.fontSize = labelFontSize;
                tempLabelComponent.width = 200;
                
                // Placed in world space at the same field-centre angle as its anchor, but at
                // distance labelOffset.
                tempLabelObject.transform.position = new Vector3(Mathf.Sin(i * tempSplitAngle + tempSplitAngle / 2) * labelOffset, Mathf.Cos(i * tempSplitAngle + tempSplitAngle / 2) * labelOffset, 0);
                // Uses integer division: with 8 fields the label of field i turns -(22 + 45 * i)
                // degrees, and with 7 fields 360 / 7 gives 51.
                tempLabelObject.transform.rotation = Quaternion.Euler(0, 0, -((360 / anchorPoints.Length) / 2) - (i * (360 / anchorPoints.Length)));  //Always keep labels oriented the right way

                anchorPoints[i].transform.localScale = Vector3.one;

                // Coin fields get their sprite and amount now; the two costume fields only store
                // their widgets for UpdateCostumeIcons to fill.
                if (i != costumeRewardsIndex1 && i != costumeRewardsIndex2)
                {
                    tempSpriteComponent.width = coinSprite.atlas.GetSprite(coinSprite.spriteName).width;
                    tempSpriteComponent.height = coinSprite.atlas.GetSprite(coinSprite.spriteName).height;
                    tempSpriteComponent.atlas = coinSprite.atlas;
                    tempSpriteComponent.spriteName = coinSprite.spriteName;

                    tempLabelComponent.text = coinRewards[i].ToString();

                    anchorPoints[i].GetComponentInChildren<UISprite>().gameObject.transform.localScale = new Vector3(coinsScale, coinsScale, 1);
				}
                else if (i == costumeRewardsIndex1)
                {
                    costumeSprites[0] = tempSpriteComponent;
                    costumeLabels[0] = tempLabelComponent;
                }
                else if (i == costumeRewardsIndex2)
                {
                    costumeSprites[1] = tempSpriteComponent;
                    costumeLabels[1] = tempLabelComponent;
                }
            }

            UpdateCostumeIcons();
        }

		/// <summary>
		/// Runs on each activation, so a field shows the next unbought costume in its list, or the
		/// coin icon and amount once none is left.
		/// </summary>
		private void UpdateCostumeIcons()
		{
			DolphinCostume tempCostume1 = GetUnlockableCostume(costumeRewardsIds1);
			DolphinCostume tempCostume2 = GetUnlockableCostume(costumeRewardsIds2);
			
			if (tempCostume1 != null)
			{
                UIAtlas tempCostume1Atlas = tempCostume1.PreviewImage.atlas;
                string tempCostume1SpriteName = tempCostume1.PreviewImage.spriteName;

                costumeSprites[0].width = tempCostume1Atlas.GetSprite(tempCostume1SpriteName).width;
                costumeSprites[0].height = tempCostume1Atlas.GetSprite(tempCostume1SpriteName).height;
                costumeSprites[0].atlas = tempCostume1Atlas;
                costumeSprites[0].spriteName = tempCostume1SpriteName;
				costumeSprites[0].gameObject.transform.localScale = new Vector3(costumesScale, costumesScale, 1);
			}
			else
			{
				//Use the coin sprite
                costumeSprites[0].width = coinSprite.atlas.GetSprite(coinSprite.spriteName).width;
                costumeSprites[0].height = coinSprite.atlas.GetSprite(coinSprite.spriteName).height;
                costumeSprites[0].atlas = coinSprite.atlas;
                costumeSprites[0].spriteName = coinSprite.spriteName;
				costumeSprites[0].gameObject.transform.localScale = new Vector3(coinsScale, coinsScale, 1);

				//Show coins value instead of costume name
				costumeLabels[0].text = coinRewards[costumeRewardsIndex1].ToString();
            }

			if (tempCostume2 != null)
			{
                UIAtlas tempCostume2Atlas = tempCostume2.PreviewImage.atlas;
                string tempCostume2SpriteName = tempCostume2.PreviewImage.spriteName;

                costumeSprites[1].width = tempCostume2Atlas.GetSprite(tempCostume2SpriteName).width;
                costumeSprites[1].height = tempCostume2Atlas.GetSprite(tempCostume2SpriteName).height;
                costumeSprites[1].atlas = tempCostume2Atlas;
                costumeSprites[1].spriteName = tempCostume2SpriteName;
				costumeSprites[1].gameObject.transform.localScale = new Vector3(costumesScale, costumesScale, 1);
			}
			else
			{
				//Use the coin sprite
                costumeSprites[1].width = coinSprite.atlas.GetSprite(coinSprite.spriteName).width;
                costumeSprites[1].height = coinSprite.atlas.GetSprite(coinSprite.spriteName).height;
                costumeSprites[1].atlas = coinSprite.atlas;
                costumeSprites[1].spriteName = coinSprite.spriteName;
				costumeSprites[1].gameObject.transform.localScale = new Vector3(coinsScale, coinsScale, 1);

				//Show coins value instead of costume name
				costumeLabels[1].text = coinRewards[costumeRewardsIndex2].ToString();
			}
        }

		/// <summary>
		/// Returns the first id, in array order, whose costume is not bought, or null when every
		/// one is bought or the array is empty.
		/// </summary>
		private DolphinCostume GetUnlockableCostume(int[] costumeIds)
		{
			for (int i = 0; i < costumeIds.Length; i++)
			{
				DolphinCostume tempCostume = MonoBehaviourSingleton<CostumeManager>.Instance.GetCostume(costumeIds[i]);
				if (!tempCostume.IsBought)
				{
					return tempCostume;
				}
			}

			return null;
		}

        /// <summary>
        /// Example: 6 serialized amounts with fieldCount 8 keep those 6 and add two zeros; entries
        /// past fieldCount are dropped.
        /// </summary>
        private void ResizeCoinRewardArray()
        {
            int[] tempOldCoinRewards = coinRewards;

            coinRewards = new int[fieldCount];
            for (int i = 0; i < coinRewards.Length; i++)
            {
                if (i < tempOldCoinRewards.Length)
                {
                    coinRewards[i] = tempOldCoinRewards[i];
                }
                else
                {
                    coinRewards[i] = 0;
                }
            }
        }

		/// <summary>
		/// Credits the coins, then hands the coin sprite and amount to the reward menu for display.
		/// </summary>
		private void HandleCoinReward(int coins)
        {
			LocalPlayer.AddCredits(coins, MoneyType.Coin, "-1", "2");
            rewardMenu.SetReward(coinSprite.atlas, coinSprite.spriteName, true, coins);
		}

        /// <summary>
        /// Buys, activates and selects the costume, then shows its preview image on the reward
        /// menu.
        /// </summary>
        private void HandleCostumeReward(DolphinCostume costume)
		{
			MonoBehaviourSingleton<CostumeManager>.Instance.BuyCostume(costume.Id);
			MonoBehaviourSingleton<CostumeManager>.Instance.ActivateCostume(costume.Id);
            MonoBehaviourSingleton<CostumeManager>.Instance.SelectCostume(costume.Id);

            rewardMenu.SetReward(costume.PreviewImage.atlas, costume.PreviewImage.spriteName);
        }

        private void ResetTrainerTexture()
        {
            trainerTextureComponent.mainTexture = trainerTutorial;
            trainerTextureComponent.width = trainerTutorial.width;
            trainerTextureComponent.height = trainerTutorial.height;
            labelTutorial.enabled = true;
            labelNormal.enabled = false;
        }

        /// <summary>
        /// Resets the wheel to angle 0, re-arms the tutorial hand and art, and refreshes the
        /// costume icons; the null check skips the refresh if Awake has not built the anchors yet.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();

            wheel.rotation = Quaternion.identity;
            tutorialHand.GetComponent<UISprite>().alpha = 0;
            tutorialHand.GetComponent<UISprite>().enabled = true;

            showTutorial = true;

            ResetTrainerTexture();

            if(anchorPoints != null)
            {
                UpdateCostumeIcons();
            }
        }

        public override void ActivationComplete(Action<Menu> onComplete)
        {
            base.ActivationComplete(onComplete);

            // Input reopens only once the menu transition has finished.
            canSpinWheel = true;
        }

        /// <summary>
        /// True when no end time is stored, the end time has passed, or the difference's Minutes
        /// and Seconds components are both zero.
        /// </summary>
        public static bool IsWheelAvailable()
        {
            DateTime tempNow = DateTime.Now;
            DateTime tempTimeStamp = PlayerPrefsManager.GetObject<DateTime>(TimeStampKey);
            TimeSpan tempDifference = tempTimeStamp - tempNow;

            //Enough time has passed after previous spin, or this is the first time this event is triggered (thus no PlayerPrefs stored yet)
            if (tempTimeStamp == DateTime.MinValue || tempTimeStamp < tempNow || (tempDifference.Minutes == 0 && tempDifference.Seconds == 0))
            {
                return true;
            }

            return false;
        }

        public static string GetRemainingTime()
        {
            DateTime tempNow = DateTime.Now;
            DateTime tempTimeStamp = PlayerPrefsManager.GetObject<DateTime>(TimeStampKey);
            TimeSpan tempDifference = tempTimeStamp - tempNow;

            // Pads each component to two digits, e.g. 4 min 7 s gives 04:07; only the Minutes and
            // Seconds components are read.
            string tempMin = tempDifference.Minutes < 10 ? "0" + tempDifference.Minutes : tempDifference.Minutes.ToString();
            string tempSec = tempDifference.Seconds < 10 ? "0" + tempDifference.Seconds : tempDifference.Seconds.ToString();

            return tempMin + ":" + tempSec;
        }
    }
}
