/*
 * Full-screen fade singleton that also acts as a modal window, driven through the static FadeIn
 * and FadeOut. Both activate the GameObject before tweening, and FadeOut deactivates it again when
 * its tween ends. On completion the matching window event is raised before the caller's callback.
 * Most IWindow members are constants or follow the GameObject's active state.
 */
namespace CYVATRA.UI
{
    using elbeRo.Extensions;
    using elbeRo.General;
    using elbeRo.Singleton;
    using elbeRo.UI.Transition;
    using elbeRo.UI.Window;
    using System;

    using UnityEngine;

    [AddComponentMenu("EvdaTia/UI/Camera Fade")]
    public sealed class CameraFade : MonoBehaviourSingleton<CameraFade>, IModalDialog, IWindow, elbeRo.Legacy.NGUIExtensions.UI.IUIBase, IReset, ITransitionContainer
    {
        public event Action<IWindow> OnActivationCompleted;

        public event Action<IWindow> OnDeactivationCompleted;

        public static void FadeIn(Action fadeFinished = null)
        {
            // The object must be active before the tween starts; it stays active after FadeIn
            // completes, which is what IsActive reports.
            Instance.cachedGameObject.SetActive(true);
            Instance.TweenIn(delegate {
                if (Instance.OnActivationCompleted != null)
                {
                    Instance.OnActivationCompleted(Instance);
                }
                if (fadeFinished != null)
                {
                    fadeFinished();
                }
            });
        }

        public static void FadeOut(Action fadeFinished = null)
        {
            Instance.cachedGameObject.SetActive(true);
            Instance.TweenOut(delegate {
                // Deactivated before listeners and the callback run, so they already see IsActive
                // false and IsHiding true.
                Instance.cachedGameObject.SetActive(false);
                if (Instance.OnDeactivationCompleted != null)
                {
                    Instance.OnDeactivationCompleted(Instance);
                }
                if (fadeFinished != null)
                {
                    fadeFinished();
                }
            });
        }

        public void DoReset()
        {
        }

        public void SetInteractable(bool interactable)
        {
        }

        /// <summary>
        /// Passing true also finds transitions on inactive children; the array is built anew on
        /// each access.
        /// </summary>
        public AbstractTransition[] Transitions =>
            base.GetComponentsInChildren<AbstractTransition>(true);

        public bool UseBackButton =>
            false;

        public bool IsActive =>
            base.gameObject.IsActive();

        public bool IsHiding =>
            !base.gameObject.IsActive();

        public bool IsPending =>
            false;

        public UnityEngine.Object Object =>
            base.gameObject;

        public string Name =>
            base.name;
    }
}
