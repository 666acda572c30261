/*
 * A button that asks the IAP manager to restore past purchases and shows the result. Enabling
 * resets it to full opacity, hides the checkmark, makes the collider clickable and subscribes to
 * the restore events; disabling removes those subscriptions. A finished restore while connected
 * dims the button to half opacity, shows the checkmark and turns off clicks. A failed restore only
 * restores full opacity and hides the checkmark.
 */
using elbeRo.Legacy.NGUIExtensions.UI;
using elbeRo.Singleton;
using CYVATRA.Platform.IAP;

namespace CYVATRA.UI
{
    public sealed class UIRestoreTransactionsButton : UIBase
    {
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject checkmarkSprite;

        [UnityEngine.SerializeField]
        private UIWidget alphaContainer;

        protected override void OnEnable()
        {
            base.OnEnable();

            alphaContainer.alpha = 1;

            NGUITools.SetActive(checkmarkSprite, false);

            GetComponent<UnityEngine.Collider>().enabled = true;

            AbstractSingleton<IAPManager>.Instance.OnPurchaseRestoreFinishedEvent += HandleRestoreFinishedEvent;
            AbstractSingleton<IAPManager>.Instance.OnPurchaseRestoreFailedEvent += HandleRestoreFailedEvent;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            AbstractSingleton<IAPManager>.Instance.OnPurchaseRestoreFinishedEvent -= HandleRestoreFinishedEvent;
            AbstractSingleton<IAPManager>.Instance.OnPurchaseRestoreFailedEvent -= HandleRestoreFailedEvent;
        }

        private void HandleRestoreFailedEvent(string error)
        {
            alphaContainer.alpha = 1;
            NGUITools.SetActive(checkmarkSprite, false);
        }

        private void HandleRestoreFinishedEvent()
        {
            // A finish event that arrives while disconnected leaves the button unchanged.
            if (AbstractSingleton<IAPManager>.Instance.IsConnected)
            {
                alphaContainer.alpha = 0.5f;
                NGUITools.SetActive(checkmarkSprite, true);
                GetComponent<UnityEngine.Collider>().enabled = false;
            }
        }

        public void OnClick()
        {
            if (AbstractSingleton<IAPManager>.Instance.IsConnected)
            {
                // The static restoring flag is set before the request, so it is already true when
                // the restore events arrive.
                IAPManager.IsRestoring = true;
                AbstractSingleton<IAPManager>.Instance.RestoreTransactions();
            }
        }
    }
}
