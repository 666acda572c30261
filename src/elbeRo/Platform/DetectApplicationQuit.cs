/*
 * Forwards the engine's quit, pause and focus callbacks both as global EventSystem events and as
 * C# events for subscribers of this singleton. Quit sends ApplicationQuitEvent first and then runs
 * the subscribers. Pause reporting is split by environment: built players report through
 * OnApplicationPause, while the editor treats loss of focus as a pause. The two private delegates
 * start as empty lambdas, so they can be invoked without a null check even when nobody has
 * subscribed.
 */
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Singleton;
using UnityEngine;

namespace elbeRo.Platform
{
    [AddComponentMenu("elbeRo/General/DetectApplicationQuit")]
    public class DetectApplicationQuit : AutoCreatedMonoBehaviourSingleton<DetectApplicationQuit>
    {
        // common work
        public event System.Action OnApplicationQuitEvent
        {
            add { commonWorkApplicationQuit += value; }
            remove { commonWorkApplicationQuit -= value; }
        }

        public event System.Action<bool> OnApplicationPauseEvent
        {
            add { commonWorkApplicationPaused += value; }
            remove { commonWorkApplicationPaused -= value; }
        }

        private System.Action commonWorkApplicationQuit = () => { };
        private System.Action<bool> commonWorkApplicationPaused = _ => { };

        /// <summary>
        /// Overrides the base singleton's handler; the EventSystem listeners are notified before
        /// the C# subscribers.
        /// </summary>
        protected override void OnApplicationQuit()
        {
            EventSystem.Instance.SendEvent<ApplicationQuitEvent>();

            commonWorkApplicationQuit();
        }

        void OnApplicationPause(bool paused)
        {
            // Only players report here, and only the editor reports from focus below, so each
            // environment sends one pause event per change.
            if (!Application.isEditor)
            {
                EventSystem.Instance.SendEvent<ApplicationPauseEvent>( (e) => { e.IsPaused = paused; });

                commonWorkApplicationPaused(paused);
            }
        }

        void OnApplicationFocus(bool focus) //Editor only
        {
            if (Application.isEditor)
            {
                // Focus is inverted: losing focus (false) is sent as IsPaused = true, matching
                // what OnApplicationPause reports in a player.
                EventSystem.Instance.SendEvent<ApplicationPauseEvent>((e) => { e.IsPaused = !focus; });

                commonWorkApplicationPaused(!focus);
            }
        }
    }
}
