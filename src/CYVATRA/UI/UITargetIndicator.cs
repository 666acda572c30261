/*
 * A pooled on-screen marker that follows a world-space target. It stays clamped inside the screen
 * margins and shows an arrow toward the target when the target is near or past the screen edge.
 * Start fades every child widget in and pulses the scale; when the pulse completes the state
 * becomes Default, and from then on opacity follows how far the target is toward the edge.
 * FadeAndDestroy fades the marker out and returns it to the pool. OnReturnedToPool clears tweens,
 * coroutines and sparkles and sets introPending, so the next LateUpdate replays Start. A "new"
 * badge follows a per-trick PlayerPrefs flag through the event system.
 */
using elbeRo.EventSystems.Events;
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Legacy.NGUIExtensions.Base;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Legacy.NGUIExtensions.UI;
using elbeRo.Math;
using elbeRo.Platform;
using elbeRo.Pooling;
using elbeRo.Singleton;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using elbeRo.EventSystems;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.UI
{
    [AddComponentMenu("CYVATRA/UI/UITargetIndicator")]
    public sealed class UITargetIndicator : UIBase
    {
        [SerializeField]
        private bool showFail = true;

        [SerializeField]
        private GameObject sparkleEffect;

        /// <summary>
        /// Edge threshold on the -1..1 scale, used for both arrow visibility and opacity. It is
        /// capped below 1 so the opacity formula never divides by zero.
        /// </summary>
        [SerializeField]
        [Range(0f, 0.99f)]
        private float minimumMagnitude = 0.9f;

        [SerializeField]
        private float distance = 5.0f;

        [SerializeField]
        private Transform target;

        [SerializeField]
        private UIWidget newIndicator;

        [SerializeField]
        private UIWidget arrow;

        [SerializeField]
        private UIWidget indicator;

        private UIWidget[] widgets;

        private float opacity;

        private Vector2 widgetSize;

        private Coroutine destroyCoroutine;

        private Coroutine fadeCoroutine;

        private GameObject sparklesInstance;

        public int trickId { get; private set; }

        public Transform Target
        {
            get { return target; }

            set { target = value; }
        }

        public bool ShowFail
        {
            get { return showFail; }

            set { showFail = value; }
        }

        /// <summary>
        /// Margins in UI units that keep the marker off the screen edges; the top margin reserves
        /// extra room at the top.
        /// </summary>
        private float topMargin = 54;

        private float margin = 22;

        private Vector3 startScale;

        enum State
        {
            FadeIn,
            Default,
            FadeOut
        }

        private GoTween scaleTween;

        private State state;

        /// <summary>
        /// Iteration count for the pulse tween; its completion callback compares against this value
        /// before switching to Default.
        /// </summary>
        private int count = 6;

        private Dictionary<UIWidget, TweenAlpha> alphaTweens = new Dictionary<UIWidget, TweenAlpha>();

        /// <summary>
        /// Set when the marker returns to the pool so the intro replays on reuse, because Unity
        /// calls Start only once per component.
        /// </summary>
        private bool introPending;

        public void SetTrickId(int id)
        {
            trickId = id;
            UpdateNewIndicator();
        }

        protected override void Awake()
        {
            base.Awake();

            if (widgets == null)
            {
                widgets = GetComponentsInChildren<UIWidget>(true);
            }

            // Fixed marker size in UI units, used for the edge limits and the badge radius.
            widgetSize = new Vector2(64, 64);
        }

        private void Start()
        {
            introPending = false;
            state = State.FadeIn;
            startScale = cachedTransform.localScale;
            opacity = 1;

            foreach (var widget in widgets)
            {
                widget.alpha = 0.0f;
                // One tween is kept per widget so that OnReturnedToPool can destroy them all.
                alphaTweens[widget] = TweenAlpha.Begin(widget.gameObject, 0.5f, 1.0f);
            }

            scaleTween = Go.to(cachedTransform, 0.25f, new GoTweenConfig()
                                            .scale(startScale * 1.4f)
                                            .setIterations(count, GoLoopType.PingPong)
                                            .onComplete(goTween =>
                                                        {
                                                            // Only a full run of the pulse moves the state to
                                                            // Default.
                                                            if (goTween.completedIterations == count)
                                                            {
                                                                state = State.Default;
                                                            }
                                                        }));
        }

        private void UpdateNewIndicator()
        {
            if (newIndicator)
            {
                newIndicator.depth = 10;
                // A trick counts as new until its IsNewTrick flag is stored as false; a missing
                // key defaults to true.
                newIndicator.enabled = PlayerPrefsManager.GetBool("IsNewTrick" + trickId, true);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            AbstractSingleton<EventSystem>.Instance.AddListener<PlayerPrefsEvent>(HandlePlayerPrefsChanged);

            UpdateNewIndicator();
        }

        protected override void OnDisable()
        {
            AbstractSingleton<EventSystem>.Instance.RemoveListener<PlayerPrefsEvent>(HandlePlayerPrefsChanged);

            base.OnDisable();
        }

        /// <summary>
        /// Undoes everything that Start, Sparkle and FadeAndDestroy set running, then restores full
        /// alpha and the original scale so a reused marker starts clean.
        /// </summary>
        private void OnReturnedToPool()
        {
            Go.killAllTweensWithTarget(cachedTransform);

            if (scaleTween != null)
            {
                scaleTween.destroy();
                scaleTween = null;
            }

            if (fadeCoroutine != null)
            {
                fadeCoroutine.KillCoroutine();
                fadeCoroutine = null;
            }

            if (destroyCoroutine != null)
            {
                destroyCoroutine.KillCoroutine();
                destroyCoroutine = null;
            }

            if (sparklesInstance)
            {
                GameObjectPool.ReturnToPool(sparklesInstance);
                sparklesInstance = null;
            }

            foreach (var widget in widgets)
            {
                if (alphaTweens.ContainsKey(widget))
                {
                    Destroy(alphaTweens[widget]);
                    alphaTweens.Remove(widget);
                }

                widget.alpha = 1.0f;
            }

            alphaTweens.Clear();
            cachedTransform.localScale = startScale;
            state = State.FadeIn;
            introPending = true;
        }

        private void HandlePlayerPrefsChanged(PlayerPrefsEvent evt)
        {
            // Only a change to this trick's own flag refreshes the badge.
            if (evt.Key.Equals("IsNewTrick" + trickId))
            {
                UpdateNewIndicator();
            }
        }

        /// <summary>
        /// Waits the given number of seconds, fades all widgets out over one second, then returns
        /// the object to the pool two seconds after the fade starts.
        /// </summary>
        public void FadeAndDestroy(float wait)
        {
            fadeCoroutine = Coroutine.Create(WaitAndFade(wait), true);
        }

        private IEnumerator WaitAndFade(float delay)
        {
            yield return new WaitForSeconds(delay);

            foreach (var widget in widgets)
            {
                alphaTweens[widget] = TweenAlpha.Begin(widget.gameObject, 1.0f, 0.0f);
            }

            destroyCoroutine = Coroutine.Create(WaitAndDestroy(2.0f), true);
            // Outside Default, LateUpdate stops writing widget alpha, which leaves the fade tween
            // in control.
            state = State.FadeOut;
        }

        private IEnumerator WaitAndDestroy(float delay)
        {
            yield return new WaitForSeconds(delay);
            GameObjectPool.ReturnToPool(gameObject);
        }

        public void Sparkle()
        {
            if (sparkleEffect)
            {
                // The sparkle is parented to the marker and stored in sparklesInstance so that
                // OnReturnedToPool can return it.
                sparklesInstance = GameObjectPool.Instantiate(sparkleEffect, cachedTransform);
                sparklesInstance.transform.position = cachedTransform.position;
                sparklesInstance.transform.rotation = Quaternion.identity;
                sparklesInstance.transform.localScale = sparkleEffect.transform.localScale;

                var particle = sparklesInstance.GetComponent<ParticleSystem>();

                if (particle)
                {
                    particle.enableEmission = true;
                }
            }
        }

        private void LateUpdate()
        {
            // Without a target or a UI root, the marker returns itself to the pool.
            if (Target && Root)
            {
                if (introPending)
                {
                    Start();
                }

                const bool SIMPLE_VERSION = false;

                // Half the visible UI extent minus half the widget size. Example: activeHeight 640
                // at 16:9 gives maxX = (1137.8 - 64) / 2 ≈ 536.9 and maxY = (640 - 64) / 2 = 288.
                var maxX = (Root.activeHeight * ((float)Screen.width / Screen.height) - widgetSize.x) * 0.5f;
                var maxY = (Root.activeHeight - widgetSize.y) * 0.5f;

                // Viewport coordinates run from 0 to 1, and mapping them to -1..1 centres them.
                // screenPos keeps off-screen values for positioning. normalizedScreenPos is
                // clamped first, so its largest axis, the magnitude, is at most 1.
                var screenPos = Camera.main.WorldToViewportPoint(Target.position);
                var normalizedScreenPos  = screenPos;
                screenPos = screenPos * 2 - Vector3.one;
                screenPos.z = 0;

                normalizedScreenPos = new Vector3(Mathf.Clamp01(normalizedScreenPos.x), Mathf.Clamp01(normalizedScreenPos.y), 0);
                normalizedScreenPos = normalizedScreenPos * 2 - Vector3.one;
                normalizedScreenPos.z = 0;

                var alpha = 1.0f;
                var magnitude = Mathf.Max(Mathf.Abs(normalizedScreenPos.x), Mathf.Abs(normalizedScreenPos.y));

                if (!SIMPLE_VERSION)
                {
                    switch (state)
                    {
                        case State.FadeIn:
                            alpha = 1.0f;
                            break;
                        case State.Default:
                            // Opacity ramps from 0 at minimumMagnitude up to 1 at the edge.
                            // Example: with a threshold of 0.9 and a magnitude of 0.95, alpha =
                            // 0.05 / 0.1 = 0.5. Targets near the centre give 0, which hides the
                            // marker.
                            alpha = Mathf.Clamp01((magnitude - minimumMagnitude) / (1.0f - minimumMagnitude));
                            break;
                        case State.FadeOut:
                            alpha = indicator.alpha;
                            break;
                    }
                }

                // Scales the -1..1 values into UI units, then clamps them so off-screen targets
                // stay pinned to the border; the upper limit also subtracts topMargin.
                screenPos.x = screenPos.x * maxX;
                screenPos.y = screenPos.y * maxY;

                screenPos.x = Mathf.Clamp(screenPos.x, -maxX + margin, maxX - margin);
                screenPos.y = Mathf.Clamp(screenPos.y, -maxY + margin, maxY - topMargin - margin);

                cachedTransform.localPosition = screenPos;

                if (state == State.Default)
                {
                    var velocity = 0.0f;
                    // Velocity restarts at zero each frame and smoothTime is tied to the frame
                    // time, so how fast opacity follows alpha depends on the frame rate.
                    opacity = Mathf.SmoothDamp(opacity, alpha, ref velocity, 2.0f * Time.deltaTime);

                    foreach (var widget in widgets)
                    {
                        widget.alpha = opacity;
                    }
                }

                var angle = MathUtils.GetAngle(normalizedScreenPos) * Mathf.Rad2Deg;

                if (arrow)
                {
                    ELBEROTools.SetActive(arrow.gameObject, magnitude >= minimumMagnitude);

                    if (magnitude >= minimumMagnitude)
                    {
                        // The arrow sits distance units from the centre along the up vector
                        // rotated by angle - 90 degrees, and it takes the same rotation.
                        var rotation = Quaternion.Euler(new Vector3(0, 0, angle - 90));
                        var direction = rotation * new Vector3(0, 1, 0) * distance;

                        arrow.cachedTransform.localPosition = direction;
                        arrow.cachedTransform.localRotation = rotation;
                    }
                }

                if (newIndicator && newIndicator.gameObject.IsActive())
                {
                    // (cX - cY, cY + cX) is the direction at angle + 135 rotated a further 45
                    // degrees. After normalizing, the badge sits 32 units from the centre at angle
                    // + 180, opposite the direction the arrow points.
                    var cX = Mathf.Cos((angle + 135) * Mathf.Deg2Rad);
                    var cY = Mathf.Sin((angle + 135) * Mathf.Deg2Rad);
                    var newPos = Vector3.zero;
                    newPos.x = cX - cY;
                    newPos.y = cY + cX;

                    newIndicator.cachedTransform.localPosition = newPos.normalized * widgetSize.x * 0.5f;
                }
            }
            else
            {
                GameObjectPool.ReturnToPool(gameObject);
            }
        }

        public void SetImage(SerializedSprite image)
        {
            if (indicator)
            {
                var sprite = indicator as UISprite;
                // Puts the indicator image one depth below the arrow so the arrow draws on top of
                // it.
                indicator.depth = arrow.depth - 1;

                if (sprite)
                {
                    sprite.ApplySerializedSprite(image);
                }
            }
        }
    }
}
