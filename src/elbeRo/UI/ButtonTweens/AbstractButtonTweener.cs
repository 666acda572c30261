/*
 * Base for components that play one reusable Go tween on a button: forward with easeIn in
 * StartTween, backward with easeOut in StopTween. Subclasses supply the target and the tween
 * property. CurrentTween builds the tween lazily, pauses it, keeps it registered and reuses it for
 * every press. OnDisable and OnReturnedToPool rewind it to time zero, which puts the target back
 * in its start state.
 */
using elbeRo.Annotations;
using elbeRo.General;
using UnityEngine;

namespace elbeRo.UI.ButtonTweens
{
    public abstract class AbstractButtonTweener : CachedMonoBehaviour
    {
        #region Inspector

        [SerializeField] protected float delay;
        [SerializeField] protected GoEaseType easeIn;
        [SerializeField] protected GoEaseType easeOut;

        [SerializeField] protected float time = 1f;

        [SerializeField] protected GoUpdateType updateMethod = GoUpdateType.TimeScaleIndependentUpdate;

        #endregion

        /// <summary>
        /// Read only through CurrentTween, which creates it on first access.
        /// </summary>
        protected GoTween currentTweenDoNotUseDirectly;
        private AbstractTweenProperty tweenProperty;

        protected GoTween CurrentTween
        {
            get
            {
                if (currentTweenDoNotUseDirectly == null)
                {
                    currentTweenDoNotUseDirectly = new GoTween(GetTweenTarget(), time,
                        new GoTweenConfig()
                            .setDelay(delay)
                            .setUpdateType(updateMethod));
                    
                    // tweenProperty is created together with the tween, so CurrentTween must be
                    // touched before tweenProperty is used.
                    tweenProperty = CreateTweenProperty();
                    currentTweenDoNotUseDirectly.addTweenProperty(tweenProperty);
                    currentTweenDoNotUseDirectly.pause();
                    // Keeping the tween registered after it completes lets the same tween be
                    // replayed forwards and backwards.
                    currentTweenDoNotUseDirectly.autoRemoveOnComplete = false;
                    Go.addTween(currentTweenDoNotUseDirectly);
                }
                return currentTweenDoNotUseDirectly;
            }
        }

        [UsedImplicitly]
        protected virtual void OnDisable()
        {
            if (!IsApplicationShuttingDown)
            {
                CurrentTween.restart(true);
                CurrentTween.pause();
                CurrentTween.goTo(0f, true);
            }
        }


        protected abstract AbstractTweenProperty CreateTweenProperty();
        protected abstract object GetTweenTarget();

        protected virtual void StartTween()
        {
            var elapsed = CurrentTween.totalElapsedTime;
            
            // Jumps to the start, prepares the property there, then returns to the saved elapsed
            // time. A press that interrupts a running reverse therefore resumes from the current
            // point and does not snap to the start.
            CurrentTween.goTo(0f, true);
            tweenProperty.prepareForUse();
            CurrentTween.goTo(elapsed);
            
            CurrentTween.easeType = easeIn;
            CurrentTween.playForward();
        }

        protected virtual void StopTween()
        {
            var elapsed = CurrentTween.totalElapsedTime;
            
            CurrentTween.easeType = easeOut;
            CurrentTween.playBackwards();
        }

        protected virtual void OnReturnedToPool()
        {
            CurrentTween.restart(true);
            CurrentTween.pause();
            CurrentTween.goTo(0f, true);
        }
    }
}
