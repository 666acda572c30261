using System.Collections;
using UnityEngine;
using elbeRo;
using elbeRo.General;
using elbeRo.UI.Window;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.UI {

    /// <summary>
    /// One-time reward button: the first click stores a flag and opens the reward screen; every
    /// click opens the page.
    /// </summary>
    public sealed class UIFacebookItem : CachedMonoBehaviour {

        // Serialized fields

        [SerializeField] private GameObject activeState;
        [SerializeField] private GameObject inactiveState;
        [SerializeField] private GameObject facebook;

        // Private variables

        private bool isActive;
        private bool leftApp;

        // Methods
        
        protected override void OnEnable() {
            base.OnEnable();
            UpdateData();
        }

        public void OnClick() {

            // Update save data
            if (isActive) {
                // The merge keeps true if either the local or the cloud copy is true, so the
                // reward cannot be claimed again after a sync.
                CloudSave.SetBool("FacebookButtonClicked", true, (target, cloud) => (target || cloud));
                MenuManager.Instance.ActivateMenu("RewardScreen", null, MenuDeactivationType.Deactivate);
            }

            // Open Facebook page
            Coroutine.Create(OpenFacebookPage(), true);

            // Update data
            UpdateData();
        }

        private void UpdateData() {

            // Update active state
            isActive = !CloudSave.GetBool("FacebookButtonClicked", (local, cloud) => (local || cloud), false);

            // Update states
            if (isActive) {
                activeState.SetActive(true);
                inactiveState.SetActive(false);
                gameObject.SetSaturation(1.0f);
            } else {
                activeState.SetActive(false);
                inactiveState.SetActive(true);
                gameObject.SetSaturation(0.0f);
                // The whole item is greyed out but the logo keeps its colour so the link still
                // looks usable.
                facebook.SetSaturation(1.0f);
            }
        }

        /// <summary>
        /// Tries the app link first; if the game has not been paused within one second, the app did
        /// not open, so the browser is used.
        /// </summary>
        private IEnumerator OpenFacebookPage() {

            // Open facebook app
            leftApp = false;
            Application.OpenURL("fb://page/100000000000000");

            // Wait some time
            yield return new WaitForSeconds(1.0f);

            // Try to open facebook web browser (if needed)
            if (leftApp) {
                leftApp = false;
            } else {
                Application.OpenURL("https://www.facebook.com/100000000000000");
            }
        }

        private void OnApplicationPause(bool pauseStatus) {
            // Set on pause and kept on resume (which comes before the wait ends), so the check
            // after the wait sees that the app was left.
            if (pauseStatus) {
                leftApp = true;
            }
        }
    }
}
