/*
 * Watches a BalisticBallTarget. A ball entering it becomes the target's Target, and a ball leaving
 * it clears the Target and hands camera and input back. When OnHole runs while the sibling
 * Objective is active, the objective completes, the Target's Obstacle fades out, the child dead
 * zones are deactivated, and OnGolfCourseComplete tells the Golfball it holed. StartFollow moves
 * the camera to targetCamera and locks input; StopFollow returns the camera to the dolphin.
 */
namespace CYVATRA.Show.Tricks
{
    using elbeRo.General;
    using CYVATRA.Game.Dolphin;
    using UnityEngine;

    [RequireComponent(typeof(Objective))]
    [AddComponentMenu("CYVATRA/Show/Objectives/Golfcourse")]
    public sealed class Golfcourse : CachedMonoBehaviour
    {
        [SerializeField] BalisticBallTarget target;
        [SerializeField] Transform targetCamera;
        Objective objective;

        private void Start()
        {
            this.objective = GetComponent<Objective>();
            if (target)
            {
                target.OnTriggerEntered += HandleTargetOnTriggerEntered;
                target.OnTriggerLeft += HandleTargetOnTriggerLeft;
            }
        }

        void HandleTargetOnTriggerEntered(PhysicsBall ball)
        {
            // Stores the ball's GameObject so OnHole can reach its Obstacle.
            target.Target = ball.gameObject;
        }

        void HandleTargetOnTriggerLeft(PhysicsBall ball)
        {
            StopFollow();
            this.target.Target = null;
        }

        void OnHole(GameObject go)
        {
            if (objective.IsActive)
            {
                objective.SetCompleted(Dolphin.Instance);

                // Uses the Target stored on trigger entry, which must carry an Obstacle.
                this.target.Target.gameObject.GetComponent<Obstacle>().FadeAndDestroy(true);

                EnableDeadZones(false);
                // Goes to every component on this GameObject that has this method, including
                // OnGolfCourseComplete below.
                this.SendMessage("OnGolfCourseComplete", go);
            }
        }

        void OnGolfCourseComplete(GameObject go)
        {
            Golfball golfball = go.GetComponent<Golfball>();
            if (golfball)
            {
                golfball.OnHole();
            }
        }

        public void StartFollow()
        {
            UI.MovieBars.FadeIn();

            FollowPanCYVATRA pan = FollowPanCYVATRA.main;
            if (pan != null)
            {
                // Drops the follow target, then tweens position and rotation to targetCamera over
                // 2 s.
                pan.SetTarget(null, false);
                pan.FlowTween(null,
                    pan.MoveTo(this.targetCamera.transform.position, true, null, 2.0f),
                    pan.RotateTo(this.targetCamera.transform.rotation, true, null, 2.0f));
            }

            Dolphin.Instance.Controls.InputEnabled = false;
        }

        static public void StopFollow()
        {
            FollowPanCYVATRA pan = FollowPanCYVATRA.main;
            // The camera is restored only outside the ShowCenter state; input and the movie bars
            // are restored either way.
            if (pan != null && pan.State != FollowPanCYVATRA.CameraState.ShowCenter)
            {
                pan.Restrict = true;
                pan.useLookAt = false;
                pan.FlowTween(null, pan.RotateTo(Quaternion.identity, true, null, 2.0f));
                pan.SetTargetSmooth(Dolphin.Instance.cachedTransform, 1f);
            }

            Dolphin.Instance.Controls.InputEnabled = true;

            UI.MovieBars.FadeOut();
        }

        void EnableDeadZones(bool enabled)
        {
            BallisticBallDeadzone[] deadzoneArray = GetComponentsInChildren<BallisticBallDeadzone>();
            foreach (var d in deadzoneArray)
            {
                d.gameObject.SetActive(enabled);
            }
        }
    }
}
