/*
 * Shows a button for the ad SDK's more-apps screen only while that content is available. Enabling
 * subscribes to the SDK's available, not-available and finished events and requests more-apps
 * content. The callbacks then show or hide the sprite, label and collider. A failed request hides
 * the button and retries after five seconds, while a finished showing requests again and
 * re-enables the collider. Disabling removes all three handlers.
 */
using System.Collections;
using elbeRo.Legacy.NGUIExtensions.UI;
using UnityEngine;

namespace CYVATRA.UI.Menu
{
	[AddComponentMenu("CYVATRA/UI/MoreGamesButton")]
    public sealed class MoreGamesButton : UIBase
    {
        protected override void OnEnable()
        {
            base.OnEnable();

            //Setup the events
            global::SelriNex.Unity.Spil.Instance.OnAdAvailable -= OnAdAvailable;
            // Each handler is removed before it is added, so repeated enables never subscribe it
            // twice.
            global::SelriNex.Unity.Spil.Instance.OnAdAvailable += OnAdAvailable;
            global::SelriNex.Unity.Spil.Instance.OnAdFinished -= OnAdFinished;
            global::SelriNex.Unity.Spil.Instance.OnAdFinished += OnAdFinished;
            global::SelriNex.Unity.Spil.Instance.OnAdNotAvailable -= OnAdNotAvailable;
            global::SelriNex.Unity.Spil.Instance.OnAdNotAvailable += OnAdNotAvailable;

            //Request MoreApps
            global::SelriNex.Unity.Spil.Instance.RequestMoreApps();

            Debug.Log("SpilSDK: PlayMoreApps requested");
        }

        protected override void OnDisable()
        {
            //Remove the Spil SDK events
            base.OnDisable();

            global::SelriNex.Unity.Spil.Instance.OnAdNotAvailable -= OnAdNotAvailable;
            global::SelriNex.Unity.Spil.Instance.OnAdAvailable -= OnAdAvailable;
            global::SelriNex.Unity.Spil.Instance.OnAdFinished -= OnAdFinished;
        }

        private void OnAdAvailable(global::SelriNex.Unity.Base.SDK.enumAdType adType)
        {
            // These events fire for every ad type, and every type other than more-apps is ignored
            // here.
            if (adType == global::SelriNex.Unity.Base.SDK.enumAdType.MoreApps)
            {
                Debug.Log("SpilSDK: More apps request succeed");

                ShowButton(true);
            }
        }

        private void OnAdFinished(global::SelriNex.Unity.Base.SDK.SpilAdFinishedResponse response)
        {
            if (response.GetTypeAsEnum() == global::SelriNex.Unity.Base.SDK.enumAdType.MoreApps)
            {
                Debug.Log("SpilSDK: More apps finished");

                //Request MoreApps again
                global::SelriNex.Unity.Spil.Instance.RequestMoreApps();

                // Only the collider is re-enabled here; the sprite and label keep whatever
                // ShowButton last set.
                Collider collider = GetComponent<Collider>();
                if (collider != null)
                {
                    collider.enabled = true;
                }
            }
        }

        private void OnAdNotAvailable(global::SelriNex.Unity.Base.SDK.enumAdType adType)
        {
            if (adType == global::SelriNex.Unity.Base.SDK.enumAdType.MoreApps)
            {
                Debug.Log("SpilSDK: More apps request failed");

                ShowButton(false);

                //Wait 5 seconds and then fetch it again
                global::elbeRo.General.Coroutine.Create(WaitAndRequestAgain(), true);
            }
        }

        /// <summary>
        /// NGUI sends OnClick when this object's collider is clicked, so while ShowButton has the
        /// collider disabled this is not reached.
        /// </summary>
        private void OnClick()
        {
            global::SelriNex.Unity.Spil.Instance.PlayMoreApps();
            Debug.Log("SpilSDK: PlayMoreApps called");
        }

        private IEnumerator WaitAndRequestAgain()
        {
            yield return new WaitForSeconds(5.0f);
            global::SelriNex.Unity.Spil.Instance.RequestMoreApps();
        }

        /// <summary>
        /// Toggles components rather than the GameObject, so this object stays active and keeps its
        /// SDK subscriptions. Passing true includes inactive children when finding the sprite and
        /// label.
        /// </summary>
        private void ShowButton(bool enabled)
        {
            var sprite = GetComponentInChildren<UISprite>(true);
            var label = GetComponentInChildren<UILabel>(true);
            var collider = GetComponent<Collider>();
            
            if (sprite != null)
                sprite.enabled = enabled;
            
            if (label != null)
                label.enabled = enabled;
            
            if (collider != null)
                collider.enabled = enabled;
        }
    }
}
