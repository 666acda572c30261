/*
 * Tracks one current tutorial on a singleton. StartTutorial creates a child GameObject, adds a
 * TutorialRuntimeBehaviour, initializes it with the settings, stores it as the current behaviour
 * and raises OnTutorialStarted. Lookups compare only against the current behaviour, either by
 * settings Id or by runtime reference. Stopping disables the behaviour, raises OnTutorialStopped,
 * destroys its GameObject, which disposes the runtime through OnDestroy, and empties the current
 * slot.
 */
using CYVATRA.Tutorial.UI;
using UnityEngine;
using elbeRo.Singleton;

namespace CYVATRA.Tutorial
{
    public class TutorialRuntimeManager : AutoCreatedMonoBehaviourSingleton<TutorialRuntimeManager>
    {
        #region Events

        public static event System.Action<TutorialRuntime> OnTutorialStarted;
        public static event System.Action<TutorialRuntime> OnTutorialStopped;

        #endregion


        #region Convenience Properties

        public static TutorialRuntime CurrentTutorialRuntime 
        { 
            get
            { 
                return (Instance.currentRuntimeBehaviour != null) ? Instance.currentRuntimeBehaviour.Runtime : null; 
            } 
        }

        #endregion


        #region Methods

        /// <summary>
        /// Only the current behaviour can match, compared by settings Id string. Unity's bool
        /// conversion treats a destroyed behaviour as absent. tutorial must not be null whenever a
        /// behaviour is current, because its Id is read.
        /// </summary>
        private static bool TryGetTutorialRuntimeBehaviour(TutorialSettings tutorial, out TutorialRuntimeBehaviour tutorialRuntime)
        {
            tutorialRuntime = null;

            if (Instance.currentRuntimeBehaviour && Instance.currentRuntimeBehaviour.Runtime.TutorialSettings.Id == tutorial.Id)
            {
                tutorialRuntime = Instance.currentRuntimeBehaviour;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches by runtime reference, so a different runtime created from the same settings does
        /// not match.
        /// </summary>
        private static bool TryGetTutorialRuntimeBehaviour(TutorialRuntime tutorialRuntime, out TutorialRuntimeBehaviour behaviour)
        {
            behaviour = null;

            if (Instance.currentRuntimeBehaviour && Instance.currentRuntimeBehaviour.Runtime == tutorialRuntime)
            {
                behaviour = Instance.currentRuntimeBehaviour;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Succeeds only when the current behaviour matches by Id and has a non-null runtime;
        /// otherwise the out value stays null.
        /// </summary>
        public static bool TryGetTutorialRuntime(TutorialSettings tutorial, out TutorialRuntime tutorialRuntime)
        {
            tutorialRuntime = null;

            TutorialRuntimeBehaviour tutorialRuntimeBehaviour = null;
            if (TryGetTutorialRuntimeBehaviour(tutorial, out tutorialRuntimeBehaviour))
            {
                if (tutorialRuntimeBehaviour != null)
                {
                    tutorialRuntime = tutorialRuntimeBehaviour.Runtime;

                    if (tutorialRuntime != null)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// If the current tutorial has the same Id, its existing runtime is returned and
        /// OnTutorialStarted is not raised again. For example, starting A twice yields the same
        /// runtime. A tutorial with another Id gets a new behaviour that takes over the current
        /// slot. Null settings log an error and return null.
        /// </summary>
        public static TutorialRuntime StartTutorial(TutorialSettings tutorial)
        {
            TutorialRuntime tutorialRuntime = null;

            if (tutorial != null)
            {
                if (!TryGetTutorialRuntime(tutorial, out tutorialRuntime))
                {
                    var go = new GameObject(tutorial.name);
                    // Parented under the manager, so destroying the manager's object also destroys
                    // this tutorial object.
                    go.transform.parent = Instance.cachedTransform;

                    var runtimeBehaviour = go.AddComponent<TutorialRuntimeBehaviour>();
                    // Initialize starts the runtime before the slot is set and the event is
                    // raised, so listeners receive a runtime that has already started.
                    runtimeBehaviour.Initialize(tutorial);
                    Instance.currentRuntimeBehaviour = runtimeBehaviour;

                    tutorialRuntime = runtimeBehaviour.Runtime;

                    if (OnTutorialStarted != null)
                        OnTutorialStarted(runtimeBehaviour.Runtime);
                }
            }
            else
                Debug.LogError("The specified tutorial is null.", Instance);

            return tutorialRuntime;
        }

        /// <summary>
        /// Returns false and logs an error when the settings are null or do not belong to the
        /// current tutorial.
        /// </summary>
        public static bool StopTutorial(TutorialSettings tutorial)
        {
            TutorialRuntimeBehaviour tutorialRuntimeBehaviour = null;

            if (tutorial != null)
            {
                if (TryGetTutorialRuntimeBehaviour(tutorial, out tutorialRuntimeBehaviour))
                {
                    StopTutorial(tutorialRuntimeBehaviour);
                    return true;
                }
                else
                    Debug.LogError("The specified tutorial asset has no runtime behaviour.", Instance);
            }
            else
                Debug.LogError("The specified tutorial asset is null.", Instance);

            return false;
        }

        /// <summary>
        /// The order matters. Disabling first stops Update from ticking the runtime. Listeners are
        /// then notified while the runtime is still alive. Destroy is deferred to the end of the
        /// frame, and OnDestroy then disposes the runtime.
        /// </summary>
        private static void StopTutorial(TutorialRuntimeBehaviour tutorialRuntime)
        {
            tutorialRuntime.enabled = false;

            if (OnTutorialStopped != null)
                OnTutorialStopped(tutorialRuntime.Runtime);

            if (tutorialRuntime)
            {
                Destroy(tutorialRuntime.cachedGameObject);
                Instance.currentRuntimeBehaviour = null;
            }
        }

        /// <summary>
        /// Only the current runtime, matched by reference, can be stopped; any other logs an error
        /// and returns false.
        /// </summary>
        public static bool StopTutorial(TutorialRuntime tutorialRuntime)
        {
            TutorialRuntimeBehaviour behaviour = null;

            if (TryGetTutorialRuntimeBehaviour(tutorialRuntime, out behaviour))
            {
                StopTutorial(behaviour);
                return true;
            }
            else
                Debug.LogError("The specified tutorial runtime has no behaviour.", Instance);

            return false;
        }

        #endregion


        #region Members Variables

        /// <summary>
        /// The one current tutorial slot, set by StartTutorial and cleared by the private
        /// StopTutorial.
        /// </summary>
        private TutorialRuntimeBehaviour currentRuntimeBehaviour;

        #endregion
    }
}
