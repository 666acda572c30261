/*
 * Animates a pooled collect message. DropOut spawns an effect, moves the image along a curved
 * spline from a start point to an end point, plays the optional sounds and returns the object to
 * the pool when the tween completes. When the pool takes the object back, tweens on the image are
 * killed and its start position and full opacity are restored, so the next use starts from the
 * same state.
 */
using elbeRo.Audio;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.General;
using elbeRo.Pooling;
using UnityEngine;

namespace CYVATRA.Multiplayer.UI
{
    [AddComponentMenu("CYVATRA/Multiplayer/UI: Collect Message")]
    public sealed class CollectMessage : CachedMonoBehaviour
    {
        [SerializeField, VerifyNotNull]
        private UISprite image;

        [SerializeField, VerifyNotNull]
        private GameObject effect;

        [SerializeField]
        private MinMaxFloat amplitude = new MinMaxFloat(-0.25f, 0.25f);

        [SerializeField]
        private MinMaxFloat centerOffsetRange = new MinMaxFloat(0.25f, 0.75f);

        [SerializeField]
        private float pathTime = 1.0f;

        [SerializeField]
        private GoEaseType pathEaseType = GoEaseType.QuadIn;

        private Vector3 initialImagePosition;

        public UISprite Image
        {
            get
            {
                return image;
            }

            private set
            {
                image = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Remembered once so each reuse from the pool can put the image back.
            initialImagePosition = Image.transform.localPosition;
        }

        public void DropOut(Vector3 from, Vector3 to, AudioObject collectSound = null, AudioObject endSound = null, System.Action onCompleted = null)
        {
            GameObjectPool.Instantiate(effect, cachedTransform.parent, from);

            cachedTransform.position = from;

            Vector3 direction = to - from;
            // With the default range, the bend point lies a random 25 to 75 percent along the
            // line; for example, 0.5 puts it halfway.
            Vector3 centerPoint = from + direction * centerOffsetRange.RandomRange();

            // Perpendicular in the XY plane: direction (1,0) gives (0,1), so the curve bows up or
            // down.
            Vector3 axis = new Vector3(-direction.y, direction.x, 0).normalized;

            // Start and end are each listed twice around one middle point, which is pushed
            // sideways by a random amount from -0.25 to 0.25 with the default amplitude.
            Vector3[] path = new[] { from, from, centerPoint + axis * amplitude.RandomRange(), to, to };

            GoSpline spline = new GoSpline(path);

            Go.to(Image.transform, pathTime, new GoTweenConfig().positionPath(spline).setEaseType(pathEaseType).onComplete((t) =>
            {
                if(endSound)
                {
                    AudioManager.Play(endSound);
                }

                if(onCompleted != null)
                {
                    onCompleted();
                }

                GameObjectPool.ReturnToPool(cachedGameObject);
            }));

            if(collectSound)
            {
                AudioManager.Play(collectSound);
            }
        }

        private void OnReturnedToPool()
        {
            Go.killAllTweensWithTarget(Image.transform);
            Go.killAllTweensWithTarget(Image);

            Image.transform.localPosition = initialImagePosition;
            Image.color = new Color(Image.color.r, Image.color.g, Image.color.b, 1.0f);
        }
    }
}
