/*
 * Pops up a notification banner when an achievement completes. The overlay listens for
 * AchievementEvent from Awake to OnDestroy, so it receives events while inactive. Events that are
 * completed, flagged for display and not pending a report reach Show. Show activates the object,
 * slides tweenRoot in from the offset, waits displayTime, slides it back out and deactivates it.
 * Notifications arriving while the banner is active are queued, and the out-tween callback shows
 * them one by one. The IModalDialog members return fixed values.
 */
using System.Collections;
using System.Collections.Generic;

namespace CYVATRA.Social {
	using elbeRo.Extensions;
    using elbeRo.General;
    using elbeRo.Localization;
    using elbeRo.Singleton;
    using elbeRo.UI.Window;
    using UnityEngine;
    using elbeRo.EventSystems;
    using elbeRo.EventSystems.Events;
    using elbeRo.Platform.Social.Achievements;

    public class UIAchievementsOverlay : elbeRo.General.CachedMonoBehaviour, IModalDialog {

        public event System.Action<IWindow> OnActivationCompleted;
        public event System.Action<IWindow> OnDeactivationCompleted;

        [SerializeField]
        private UILabel label = null;
        [SerializeField]
        private UISprite image = null;
        [SerializeField]
        private float displayTime = default;
        [SerializeField]
        private AudioClip sound = null;
        [SerializeField]
        private Transform tweenRoot = null;
        [SerializeField]
        private Vector3 offset = default(Vector3);
        [SerializeField]
        private GoEaseType easeInType;
        [SerializeField]
        private GoEaseType easeOutType;

        [SerializeField]
        private GameObject gameCenterImage = null;
        [SerializeField]
        private GameObject gameServicesImage = null;
        [SerializeField]
        private GameObject gameCircleImage = null;


        /// <summary>
        /// Rest position of tweenRoot taken in Awake; both tweens move relative to it.
        /// </summary>
        private Vector3 initialLocalPosition;
		private elbeRo.General.Coroutine hideCoroutine;

        /// <summary>
        /// Die Achievement, über die noch nicht informiert wurde, sondern die nur in der Queue zwischengespeichert wurden.
        /// </summary>
        private Queue<SerializedAchievement> items = new Queue<SerializedAchievement>();


		#region Properties
		public bool IsHiding {
            get { return gameObject.IsActive(); }
        }

        public bool IsActive {
            get { return gameObject.IsActive(); }
        }

        public bool UseBackButton {
            get { return false; }
        }

        public Object Object {
            get { return gameObject; }
        }

        public bool IsPending {
            get { return false; }
        }

        public string Name {
            get { return name; }
        }
        #endregion


        #region Monobehaviour Functions
        protected override void Awake() {
            base.Awake();
            // Without a configured root, the overlay's own transform is animated.
            if (!tweenRoot) {
                tweenRoot = cachedTransform;
            }
            // Captured before any tween moves the root.
            initialLocalPosition = tweenRoot.localPosition;
            // Starts hidden. The listener is added in Awake rather than OnEnable, so the hidden
            // overlay still hears events and can show itself.
            NGUITools.SetActive(gameObject, false);
            EventSystem.Instance.AddListener<AchievementEvent>(HandleAchievementEvent);
        }

		protected void OnDestroy() {
			EventSystem.Instance.RemoveListener<AchievementEvent>(HandleAchievementEvent);
		}
		#endregion


		public void SetInteractable(bool interactable) {
        }



        #region Event handling
        private void HandleAchievementEvent(AchievementEvent ev) {
			// Only completed achievements whose event asks for display produce a banner.
			if (CYVATRAAchievementsManager.Instance && ev.Completed && ev.ShouldDisplayNotification) {

                var achievement = CYVATRAAchievementsManager.Instance.GetAchievement(a => a.AchievementsId == ev.AchievementId);
                // Skips achievements whose report is still pending.
                if(achievement != null && !achievement.IsReportPending) {
                   this.Show((SerializedAchievement)achievement);
                }
            }
        }
        #endregion


        private void Show(SerializedAchievement achievement) {
            // The object stays active through the whole slide-in, wait and slide-out, so anything
            // arriving meanwhile waits in the queue.
            if (gameObject.IsActive()) {
                items.Enqueue(achievement);
                return;
            }
            Debug.Log("Achievements Notification - " + achievement.AchievementsId);
            NGUITools.SetActive(gameObject, true);
            elbeRo.Audio.AudioManager.PlayOneShot(sound);
            UpdateData(achievement);

            // Stops any leftover tween and resets the position, so the new slide-in starts clean.
            Go.killAllTweensWithTarget(tweenRoot);
            tweenRoot.localPosition = initialLocalPosition;
            // Go.from animates from offset plus rest position back to the rest position over one
            // second. The hide timer starts only when that slide-in ends, so a banner stays about
            // displayTime plus two seconds.
            Go.from(
                tweenRoot,
                1.0F,
                new GoTweenConfig()
                    .localPosition(offset + initialLocalPosition)
                    .setEaseType(easeInType)
                    .onComplete(goTween => {
						hideCoroutine = elbeRo.General.Coroutine.Create(WaitAndHide(displayTime));
					})
            );
        }

        private IEnumerator WaitAndHide(float delay) {
            yield return new WaitForSeconds(delay);

            Go.killAllTweensWithTarget(tweenRoot);
            // Slides out to the same offset position the banner came in from.
            Go.to(
                tweenRoot,
                1.0F,
                new GoTweenConfig()
                    .localPosition(offset + initialLocalPosition)
                    .setEaseType(easeOutType)
                    .onComplete(goTween => {
                        // Deactivating first lets the Show call below pass its active check
                        // instead of requeuing.
                        NGUITools.SetActive(gameObject, false);

                        // Shows the next queued banner, chaining until the queue is empty.
                        if (items.Count > 0) {
                            var a = items.Dequeue();
                            Show(a);
                        }
                    })
            );

        }

        private void UpdateData(SerializedAchievement achievement) {
            // Only logs; the label is still filled from the achievement that was passed in.
            if (!CYVATRAAchievementsManager.Instance) {
                Debug.LogWarning("CYVATRAAchievementsManager.Instance == null");
            }

            if (label) {
                label.text = Localizer.Get(achievement.Title);
            }


            // The platform badges are fixed: Game Center and GameCircle images are hidden, and the
            // services image is shown.
            if (gameCenterImage) {
                NGUITools.SetActive(gameCenterImage, false);
            }

            if (gameServicesImage) {
                NGUITools.SetActive(gameServicesImage, true);
            }


            if (gameCircleImage) {
                NGUITools.SetActive(gameCircleImage, false);
            }
        }

    }
}
