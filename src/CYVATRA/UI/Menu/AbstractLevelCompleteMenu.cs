/*
 * Base for level-complete menus. On enable it wires every proceed button to
 * HandleProceedButtonClickEvent and every retry button to HandleRetryButtonClickedEvent;
 * subclasses supply both handlers. Retry buttons are shown only when the level allows retry and no
 * costume is being tried out.
 */
using CYVATRA.Level;
using CYVATRA.Shop;
using UnityEngine;
using elbeRo.AssetVerifier.Attributes;

namespace CYVATRA.UI.Menu
{
    public abstract class AbstractLevelCompleteMenu : UIMDSMenu
    {
        [SerializeField]
        [VerifyNotNull]
        protected GameObject[] proceedButtons;

        [SerializeField]
        [VerifyNotNull]
        protected GameObject[] retryButtons;

		protected AbstractLevelCompleteMenu ()
		{
		}

		protected override void OnEnable ()
		{
			base.OnEnable ();

            for(int i = 0; i < proceedButtons.Length; i++)
                UIEventListener.Get(proceedButtons[i]).onClick = HandleProceedButtonClickEvent;
    

            var currentLevel = LevelManager.CurrentLevelResult.Level;
            var levelCanRetry = currentLevel.CanRetry && !ShopManager.CurrentTryOutCostume;

            for(int i = 0; i < retryButtons.Length; i++) 
            {
                NGUITools.SetActive(retryButtons[i], levelCanRetry);
                // onClick is assigned, not added, so enabling again replaces the handler instead
                // of stacking it.
                UIEventListener.Get(retryButtons[i]).onClick = HandleRetryButtonClickedEvent;
            }
		}

        protected abstract void HandleProceedButtonClickEvent(GameObject go);


        protected abstract void HandleRetryButtonClickedEvent(GameObject go);


        /// <summary>
        /// Clicks only the first proceed button active in the hierarchy; if none is active, nothing
        /// happens.
        /// </summary>
        protected override void HandleNavigationButton()
        {
            for(int i = 0; i < proceedButtons.Length;i++)
            {
                if(proceedButtons[i].activeInHierarchy)
                {
                    proceedButtons[i].SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                    return;
                }
            }
        }
	}
}
