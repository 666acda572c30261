namespace CYVATRA.Show.Tricks
{
    using CYVATRA.Game.Dolphin;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Complets an objective when all bowling pins are knocked over.
    /// </summary>
    [AddComponentMenu("CYVATRA/Show/Objective/Bowling")]
    public sealed class Bowling : Objective
    {
        /// <summary>
        /// Is this bowling Show Active?
        /// </summary>
        private bool isActive;

        /// <summary>
        /// List of all pins belonging to this game
        /// </summary>
        private List<BowlingPin> pins = new List<BowlingPin>();

        /// <summary>
        /// List of all FALLEN pins belonging to this game
        /// </summary>
        private List<BowlingPin> fallenpins = new List<BowlingPin>();

        /// @copydoc CYVATRA::Show::Tricks::Objective::Start()
        private IEnumerator Start()
        {
            // Wait in here until Show is actually ACTIVE
            while (!IsActive)
                yield return 0;

            // Add all Bowling Pins attached to this platform
            ObstacleEffectTweenScale tween = this.GetComponent<ObstacleEffectTweenScale>();

            // Pins are searched only after the scale tween ends so the cast matches the final
            // size.
            if (tween && tween.IsTweening)
            {
                tween.OnTweenComplete += this.FindPins;
            }
            else
            {
                this.FindPins();
            }
        }

        private void LateUpdate()
        {
            if (!this.isActive)
                return;

            int i = pins.Count;
            while (--i >= 0)
            {
                // Iterating backwards keeps indices valid while fallen pins are removed.
                if (pins[i].IsFallen)
                {
                    this.fallenpins.Add(pins[i]);
                    pins.Remove(pins[i]);
                }
            }

            // Completes once per activation; isActive is cleared so it does not repeat.
            if (pins.Count == 0 && IsActive)
            {
                this.isActive = false;

                foreach (BowlingPin fallenPin in this.fallenpins)
                {
                    if (fallenPin != null)
                        fallenPin.GetComponent<Obstacle>().FadeAndDestroy(true);
                }

                SetCompleted(Dolphin.Instance);
            }
        }

        /// <summary>
        /// Add a pin to the game.
        /// Pins are found with a sphere cast upwards from the platform.
        /// </summary>
        public void AddPin(BowlingPin pin)
        {
            if (pin != null && !this.pins.Contains(pin))
            {
                this.pins.Add(pin);
            }
        }

        /// <summary>
        /// Remove a pin from the game.
        /// </summary>
        public void RemovePin(BowlingPin pin)
        {
            if (this.pins.Contains(pin))
            {
                this.pins.Remove(pin);
            }
        }

        /// <summary>
        /// Find bowling pins
        /// </summary>
        private void FindPins()
        {
            ObstacleEffectTweenScale tween = this.GetComponent<ObstacleEffectTweenScale>();
            if (tween)
            {
                tween.OnTweenComplete -= this.FindPins;
            }

            // Same column cast as the barrel platform: radius half the collider's half-width,
            // upwards.
            RaycastHit[] hits = Physics.SphereCastAll(new Ray(this.cachedTransform.position, Vector3.up), (this.GetComponent<Collider>().bounds.extents.x / 2));

            for (int i = 0; i < hits.Length; i++)
            {
                BowlingPin foundPin = hits[i].collider.gameObject.GetComponent<BowlingPin>();
                if (foundPin)
                {
                    this.AddPin(foundPin);
                }
            }

            // Set once the pins are found, so LateUpdate does not complete on the empty list
            // while the platform is still tweening.
            this.isActive = true;
        }
    }
}
