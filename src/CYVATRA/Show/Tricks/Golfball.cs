/*
 * Golf-course ball. Its aim always succeeds with a fixed 3 s flight and zero velocity. It passes
 * camera following to the scene's Golfcourse and resets by going back to its position.
 */
namespace CYVATRA.Show.Tricks
{
    using UnityEngine;

    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(Obstacle))]
    [AddComponentMenu("CYVATRA/Show/Objectives/Golfball")]
    public sealed class Golfball : BallisticBall
    {
        Golfcourse course;

        protected override void Start()
        {
            base.Start();
            this.course = (Golfcourse)FindObjectOfType(typeof(Golfcourse));
        }

        protected override bool AimForPosition(BalisticBallTarget target, Vector3 targetDir,
            float velocityMagnitude, float flightAngle, float heightDifferenceWeight, ref float flightTime, ref Vector3 velocity)
        {
            // Computes no trajectory; it only registers itself as the target's Target and reports
            // success.
            flightTime = 3f;
            velocity = Vector3.zero;
            target.Target = this.gameObject;
            return true;
        }

        public void OnHole()
        {
            GetComponent<Obstacle>().FadeAndDestroy(true);
        }

        void OnObstacleFading()
        {
            // Gives camera and input back to the player through the static Golfcourse.StopFollow.
            Golfcourse.StopFollow();
        }

        public override void StartFollow(float time)
        {
            // Without a Golfcourse in the scene, the camera does not follow.
            if (course)
            {
                course.StartFollow();
            }
        }

        public override void DoReset()
        {
            ResetPosition();
        }
    }
}
