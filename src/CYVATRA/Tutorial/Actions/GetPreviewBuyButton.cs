/*
 * Tutorial action that stores the current buy button of the shop buy menu in a result parameter.
 * The result is null when that menu is not available.
 */
using elbeRo.Singleton;
using elbeRo.StateMachine.Parameters;
using elbeRo.UI.Window;
using CYVATRA.Shared.Actions;
using CYVATRA.UI.Shop;
using UnityEngine;

namespace CYVATRA.Tutorial.Actions
{
    [AddComponentMenu("CYVATRA/Tutorial/Get Preview Buy Button")]
    public class GetPreviewBuyButton : AbstractBlockingAction, ITutorialStateMachineAction
    {
        [SerializeField]
        private GameObjectParameter result;
        
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            // The menu is fetched by the name "ShopBuy". The as-cast yields null if that menu is
            // some other type, and the code then takes the null branch.
            var buyMenu = MenuManager.Instance.GetMenu("ShopBuy") as UIShopBuyMenu;

            if (buyMenu)
            {
                this.result.Value = buyMenu.CurrentBuyButton;
                return;
            }

            // The result is cleared so that a stale button from an earlier run is not reused.
            this.result.Value = null;
        }
    }
}
