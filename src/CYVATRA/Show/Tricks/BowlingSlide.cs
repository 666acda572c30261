namespace CYVATRA.Show.Tricks
{
    using CYVATRA.Game.Dolphin;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Complets an <see cref="Objective"/> when all BowlingPinAngled are knocked over.
    /// </summary>
    [AddComponentMenu("CYVATRA/Show/Objective/BowlingSlide")]
    public sealed class BowlingSlide : Objective
    {
        /// <summary>
        /// Reference to all the anchor positions set in the editor
        /// </summary>
        [SerializeField]
        private Transform[] pinAnchors;

        /// <summary>
        /// the time a pin has to be knocked over for it to count
        /// </summary>
        [SerializeField]
        private float maxTime = 2.0f;

        /// <summary>
        /// Amount of finised and counted pins
        /// </summary>
        private int pinsFinished = 0;

        /// <summary>
        /// Amount of pins connected to this slide
        /// </summary>
        private int pinCount = 0;

        /// <summary>
        /// Timer which counts the time a pin had to be knocked over for it to count
        /// </summary>
        private float timer;

        /// <summary>
        /// Is this bowling Show Active?
        /// </summary>
        private bool isActive;

        /// <summary>
        /// List of all pins belonging to this game
        /// </summary>
        private List<BowlingPinAngled> pins = new List<BowlingPinAngled>();

        /// <summary>
        /// List of all FALLEN pins belonging to this game
        /// </summary>
        private List<BowlingPinAngled> fallenpins = new List<BowlingPinAngled>();

        /// <summary>
        /// Tween script on this slide
        /// </summary>
        private ObstacleEffectTweenScale tweenScale;

        private IEnumerator Start()
        {
            this.tweenScale = this.GetComponent<ObstacleEffectTweenScale>();
            // Requires ObstacleEffectTweenScale on the slide; subscribed before waiting so the
            // tween end is not missed.
            this.tweenScale.OnTweenComplete += OnTweenComplete;

            // Wait in here until Show is actually ACTIVE
            while (!IsActive)
                yield return 0;

            this.isActive = true;
        }

        private void LateUpdate()
        {
            if (!isActive)
                return;

            for (int i = pins.Count - 1; i >= 0; i--)
            {
                if (pins[i].IsFallen)
                {
                    this.pinsFinished++;
                    this.fallenpins.Add(pins[i]);
                    RemovePin(pins[i]);

                    // Each newly fallen pin restarts the grace period, so pins are counted only
                    // after maxTime with no new falls.
                    timer = 0f;
                }
            }

            if (pinsFinished > 0)
            {
                timer += Time.deltaTime;

                if (timer >= this.maxTime)
                {
                    TimerFinished();
                }
            }
        }

        public Transform GetClosestPinAnchor(Transform pin)
        {
            // Returns null with no anchors; otherwise the anchor nearest by x only.
            if (this.pinAnchors.Length == 0)
                return null;

            Transform found = pin.transform;
            float closestDistance = float.MaxValue;

            for (int i = this.pinAnchors.Length - 1; i >= 0; i--)
            {
                float dist = Mathf.Abs(pin.position.x - this.pinAnchors[i].position.x);
                if (dist < closestDistance)
                {
                    found = this.pinAnchors[i];
                    closestDistance = dist;
                }
            }

            return found;
        }

        public void AddPin(BowlingPinAngled pin)
        {
            if (!pins.Contains(pin))
            {
                pins.Add(pin);
                pinCount++;
            }
        }

        public void RemovePin(BowlingPinAngled pin)
        {
            if (pins.Contains(pin))
                pins.Remove(pin);
        }

        #region Helpers
        private void OnTweenComplete()
        {
            tweenScale.OnTweenComplete -= OnTweenComplete;
            PutPinsToSleep();
        }

        private void PutPinsToSleep()
        {
            // Walks every pin from index 0 up to the last.
            for (int i = pins.Count - 1, c = 0; c <= i; ++c)
                pins[c].PutToSleep();
        }

        private void TimerFinished()
        {
            int i = fallenpins.Count;
            while (--i >= 0)
            {
                BowlingPinAngled currentPin = fallenpins[i];
                // Each fallen pin completes its own Objective as well as counting toward the
                // slide.
                currentPin.cachedGameObject.GetComponent<Objective>().SetCompleted(Dolphin.Instance);
                fallenpins.Remove(currentPin);
            }

            // The slide completes and fades only when no standing pins remain; otherwise the
            // counter resets and waits for more falls.
            if (this.pins.Count == 0)
            {
                this.SetCompleted(Dolphin.Instance);
                this.GetComponent<Obstacle>().FadeAndDestroy(true);
            }

            pinsFinished = 0;
        }
        #endregion Helpers
    }
}
