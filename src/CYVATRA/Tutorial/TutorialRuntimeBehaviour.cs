/*
 * Hosts a TutorialRuntime on a GameObject. Initialize creates the runtime and starts it, Update
 * forwards each frame's tick, and OnDestroy disposes the runtime unless the application is
 * shutting down. Until Initialize runs the runtime is null, and Update does nothing.
 */
using elbeRo.General;
using UnityEngine;

namespace CYVATRA.Tutorial
{
    [AddComponentMenu("")]
    public class TutorialRuntimeBehaviour : CachedMonoBehaviour
    {
        #region Convenience Properties

        public TutorialRuntime Runtime { get { return this.runtime; } }

        #endregion


        #region Methods

        public TutorialRuntime Initialize(TutorialSettings tutorialSettings)
        {
            this.runtime = new TutorialRuntime(tutorialSettings);
            this.runtime.Start();

            return this.runtime;
        }

        #endregion


        #region Events

        private void OnDestroy()
        {
            if (!IsApplicationShuttingDown && this.runtime != null)
                this.runtime.Dispose();
        }

        #endregion


        #region Update Routines

        private void Update()
        {
            if (this.runtime != null)
                this.runtime.Update();
        }

        #endregion


        #region Members Variables

        private TutorialRuntime runtime;

        #endregion
    }
}
