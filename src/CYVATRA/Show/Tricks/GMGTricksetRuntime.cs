/*
 * This runs a gesture trickset, in which the player traces a series of shapes on a GestureBoard.
 * Building spawns the trickset's prefab under the root, hooks the board's events and copies the
 * gesture list, shuffling it when the trickset asks. Activate fades in the movie bars and spawns
 * the first gesture; each finished gesture then spawns the next until the list runs out. On each
 * spawn the dolphin is frozen high above the scene and an optional tutorial finger traces the
 * shape. When the board's objective completes, the bars fade out and dolphin physics are restored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using elbeRo;
using elbeRo.General;
using elbeRo.Extensions;
using CYVATRA.UI;
using elbeRo.Localization;
using System.Linq;
using CYVATRA.Game.Dolphin;

namespace CYVATRA.Show.Tricks
{
    public class GMGTricksetRuntime : AbstractTricksetRuntime
    {
        public GameObject GmgInstance { get; private set; }

        private GoTween currentFingerTween;

        private List<Gesture> gestures;
        /// <summary>
        /// This is the index of the last spawned gesture; -1 means none has been spawned yet, so
        /// the first pre-increment lands on 0.
        /// </summary>
        private int lastIndex = -1;

        public GestureBoard Board { get; private set; }

        public GMGTrickset GMGTrickset => Trickset as GMGTrickset;

        /// <summary>
        /// Only the board's own Objective is tracked, so Board must exist, meaning the build
        /// coroutine has run, before Activate is called.
        /// </summary>
        public override List<Objective> Objectives
        {
            get
            {
                List<Objective> objectives = new List<Objective>();
                objectives.Add(Board.GetComponent<Objective>());
                return objectives;
            }
        }

        public override bool ShouldSpawnBonusFish
        {
            get
            {
                float time = Board.ExpiredTime;
                // Fish spawn only for a bonus above 0.5 at the board's expired time; zero and
                // negative bonuses never spawn them.
                return Trickset.GetAudienceBonus(time).bonus > 0.5f;
            }
        }

        public override bool IsDestroyed => GmgInstance == null;

        public GMGTricksetRuntime(GMGTrickset trickset) : base(trickset)
        {
        }

        protected override IEnumerator InstantiateTricksetInternal(bool tween, Action onComplete)
        {
            this.GmgInstance = UnityEngine.Object.Instantiate(GMGTrickset.GmgPrefab, TricksetRoot);
            Board = GmgInstance.GetComponent<GestureBoard>();
            Board.OnFinishedGesture += HandleFinishedGesture;
            Board.OnFinishedInput += HandleFinishedInput;
            Board.OnObjectiveCompleted += HandleObjectiveCompleted;

            gestures = GMGTrickset.Gestures.ToList();
            if (GMGTrickset.Shuffle)
            {
                gestures.Shuffle();
            }

            yield return null;

            onComplete?.Invoke();
        }

        protected override IEnumerator DestroyTricksetInternal(bool tween, float time, Action onComplete)
        {
            if (GmgInstance)
            {
                UnityEngine.Object.Destroy(GmgInstance, 0f);
            }

            yield return null;

            onComplete?.Invoke();
        }

        public override void Activate(float audienceTimeBonus)
        {
            base.Activate(audienceTimeBonus);

            MovieBars.FadeIn(false);

            SpawnNextGesture();
        }

        public bool SpawnNextGesture()
        {
            if(Board != null)
            {
                // With 3 gestures, calls one to three spawn indices 0, 1 and 2; the fourth call
                // returns false and spawns nothing.
                if(++lastIndex < gestures.Count)
                {
                    Board.SpawnGesture(gestures[lastIndex], HandleGestureSpawnComplete);
                    return true;
                }
            }
            return false;
        }

        public override AudienceBonusData GetAudienceBonus()
        {
            float time = Board.ExpiredTime;
            return Trickset.GetAudienceBonus(time);
        }

        private void HandleGestureSpawnComplete(object param)
        {
            if (GMGTrickset.ShowTutorial)
            {
                // The array has two slots more than the shape because the first and last shape
                // points are doubled at the ends, so points A, B, C become A, A, B, C, C.
                Vector3[] worldSpacePoints = new Vector3[Board.CurrentShape.points.Length+2];
                for(int i = 0; i < Board.CurrentShape.points.Length; i++)
                {
                    worldSpacePoints[i + 1] = Board.CurrentShape.points[i];
                }
                worldSpacePoints[0] = worldSpacePoints[1];
                worldSpacePoints[worldSpacePoints.Length - 1] = Board.CurrentShape.points[Board.CurrentShape.points.Length-1];
                // Board-local points are moved to world space so the finger overlay can follow
                // them on screen.
                worldSpacePoints = worldSpacePoints.Transform(Board.cachedTransform.localToWorldMatrix);
                if (UIFingerOverlay.Instance)
                {
                    // Any earlier looping tween is destroyed first so only one finger path runs at
                    // a time.
                    if (currentFingerTween != null)
                    {
                        currentFingerTween.destroy();
                        currentFingerTween = null;
                    }
                    UIFingerOverlay.Instance.cachedTransform.position = worldSpacePoints[0];
                    UIFingerOverlay.Show(UIFingerOverlay.Orientation.BottomRight, UIFingerOverlay.FingerAnimation.Default, false);
                    GoSpline spline = new GoSpline(worldSpacePoints);
                    // The tween loops forever (-1 iterations), restarting every 2 seconds, until
                    // HideFingerOverlay or the next tutorial spawn destroys it.
                    currentFingerTween = Go.to(UIFingerOverlay.Instance.cachedTransform,2.0f, new GoTweenConfig().positionPath(spline, false).setIterations(-1,GoLoopType.RestartFromBeginning));
                }
            }

            // Make the fish focus centered
            FollowPanCYVATRA pan = FollowPanCYVATRA.main;
            if (pan)
            {
                pan.ShowCenter();
            }

            // Reset dolphin height
            if (Dolphin.Instance != null)
            {
                Rigidbody dRB = Dolphin.Instance.GetComponent<Rigidbody>();
                // Velocities are zeroed before switching to kinematic, and the dolphin is then
                // parked at height 30 with buoyancy off while the gesture is drawn.
                if (!dRB.isKinematic)
                {
                    dRB.velocity = Vector3.zero;
                    dRB.angularVelocity = Vector3.zero;
                    dRB.useGravity = false;
                    dRB.isKinematic = true;
                }
                Dolphin.Instance.Buoyancy.EnableBuoyancy = false;
                Dolphin.Instance.Buoyancy.Reset();
                Dolphin.Instance.cachedTransform.position = Vector3.up * 30;
            }
        }

        private void HandleFinishedGesture()
        {
            SpawnNextGesture();
            HideFingerOverlay();
        }

        private void HandleFinishedInput()
        {
            HideFingerOverlay();
        }

        private void HandleObjectiveCompleted()
        {
            MovieBars.FadeOut();

            // Finally also reset the bounce
            FollowPan pan = Camera.main.GetComponent<FollowPan>();
            // The physics restore runs only if the main camera has a FollowPan; it undoes the
            // freeze applied in HandleGestureSpawnComplete.
            if (pan != null)
            {
                Dolphin.Instance.Buoyancy.EnableBuoyancy = true;
                Dolphin.Instance.Buoyancy.Reset();
                Dolphin.Instance.BendController.Reset();
                Dolphin.Instance.GetComponent<Rigidbody>().useGravity = true;
                Dolphin.Instance.GetComponent<Rigidbody>().isKinematic = false;
            }
        }

        private void HideFingerOverlay()
        {
            if (currentFingerTween != null)
            {
                currentFingerTween.destroy();
                currentFingerTween = null;
            }
            UIFingerOverlay.Hide(false);
        }
    }
}
