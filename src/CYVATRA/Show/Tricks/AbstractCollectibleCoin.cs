/*
 * Coin pickup that, once collected, flies to the collecting player's score display and then awards
 * one point. Touches are ignored until the accumulated frame time passes collectDelay. On a valid
 * collect the collider is disabled so it cannot fire twice, and a sound plays. If the player has a
 * display, the coin moves onto the display's UI layer and tweens to its coin icon, and
 * DismissFinished runs when the tween completes. Otherwise DismissFinished runs at once, adding
 * the score, showing the display effect and destroying the coin.
 */
using elbeRo;
using elbeRo.Audio;
using UnityEngine;
using Prime31;
using CYVATRA.UI.Score;
using elbeRo.Extensions;
using elbeRo.Utilities;
using elbeRo.Pooling;
using elbeRo.General;
using CYVATRA.Score;
using CYVATRA.Game;

namespace CYVATRA.Show.Tricks
{
    [RequireComponent(typeof(Obstacle))]
    public abstract class AbstractCollectibleCoin : Collectible
    {
        [SerializeField]
        private UnityEngine.AudioClip onCollectedSound;

        [SerializeField]
        private float time = 1f;

        private Collider cachedCollider;
        
        /// <summary>
        /// Holds elapsed seconds since updates began, not a timestamp, and stops growing once it
        /// passes collectDelay.
        /// </summary>
        private float startTime;

        private float collectDelay = 1f;


        protected override void Awake()
        {
            base.Awake();

            cachedCollider = GetComponent<Collider>();
        }

        private void OnDestroy()
        {
			// During application shutdown the tweens are left alone and no tween call is made.
			if (!CachedMonoBehaviour.IsApplicationShuttingDown) {
	            Go.killAllTweensWithTarget(cachedTransform);
			}
        }

        public void Update()
        {
            if (startTime <= collectDelay)
                startTime += Time.deltaTime;
        }

        protected override void OnCollected (GameObject other)
        {
            // With collectDelay 1, any touch before more than one second of frame time has
            // accumulated is dropped.
            if (startTime <= collectDelay) {
                return;
            }

            base.OnCollected (other);
			cachedCollider.enabled = false;
            elbeRo.Audio.AudioManager.PlayOneShot(onCollectedSound);

            IPlayerAgent agent = other.GetComponent<IPlayerAgent>();
            // The agent's player decides which display gets the flight and which score gets the
            // point.
            ScoreDisplay display = ScoreDisplay.GetDisplay(agent.Player);

            if (display) {
                gameObject.ForEach((go) => {
                    go.layer = display.gameObject.layer;
                });
                gameObject.tag = display.tag;

                cachedTransform.parent = display.cachedTransform.parent;
                // The position goes from world space to a screen point through the main camera,
                // then back to world space through the camera that renders the display's layer.
                // Its z is then set to the display's depth, so the coin appears where it was on
                // screen but on the UI plane.
                Vector3 screenCoords = Camera.main.WorldToScreenPoint(cachedTransform.position);
                Camera c = NGUITools.FindCameraForLayer(display.gameObject.layer);
                screenCoords = c.ScreenToWorldPoint(screenCoords);
                screenCoords.z = display.cachedTransform.position.z;
                // Earlier tweens on the transform are killed before the coin is teleported, so
                // they cannot pull it back.
                Go.killAllTweensWithTarget(cachedTransform);
                cachedTransform.position = screenCoords;
                cachedTransform.localScale = Vector3.one * 25f;
                Vector3 targetPos = display.Coin.position;
                // false makes targetPos an absolute position. The flight lasts time seconds, and
                // the point is awarded only when it completes.
                Go.to(cachedTransform, time, new GoTweenConfig().position(targetPos, false).onComplete((g) => DismissFinished(agent)));
            }
            else {
                DismissFinished(agent);
            }
        }

        protected void DismissFinished(IPlayerAgent agent)
        {
            // A pooled bonus object carries the single point awarded per coin.
            ScoreBonus bonus = ObjectPoolManager.CreateObject<ScoreBonus>();
            bonus.Points = 1;
            ScoreManager.AddScore(bonus, agent.Player);
            ScoreDisplay display = ScoreDisplay.GetDisplay(agent.Player);

            if (display) {
                display.ShowEffect();
            }

            gameObject.Destroy();
        }
    }
}
