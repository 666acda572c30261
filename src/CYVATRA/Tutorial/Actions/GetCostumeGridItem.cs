/*
 * Tutorial action that finds the shop grid entry for a configured costume and stores its game
 * object in a result parameter. Later steps can then point at that entry or scroll to it. Whenever
 * the grid parameter is empty, has no ShopGrid, or has no item for the costume, the result is set
 * to null so no earlier value is left behind.
 */
using CYVATRA.Game.Costumes;
using CYVATRA.Shared.Actions;
using CYVATRA.UI.Shop;
using UnityEngine;

namespace CYVATRA.Tutorial.Actions
{
    using elbeRo.StateMachine.Parameters;

    [AddComponentMenu("CYVATRA/Tutorial/Get Costume Grid Item")]
    public class GetCostumeGridItem : AbstractBlockingAction, ITutorialStateMachineAction
    {
        [SerializeField]
        private CostumeItem costume;
        [SerializeField]
        private GameObjectParameter grid;
        [SerializeField]
        private GameObjectParameter result;
        
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            if (this.grid.Value)
            {
                var shopGrid = this.grid.Value.GetComponent<ShopGrid>();

                if (shopGrid)
                {
                    var tutorialItem = shopGrid.GetItem(this.costume);
                    // A missing item writes null rather than keeping the previous result.
                    this.result.Value = tutorialItem ? tutorialItem.cachedGameObject : null;
                    return;
                }
            }

            // This is reached when the grid parameter is empty or has no ShopGrid component.
            this.result.Value = null;
        }
    }
}
