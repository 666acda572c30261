/*
 * Tutorial action that looks up the level selection grid entry for a configured level and writes
 * its game object into a result parameter. The result is set to null when the grid parameter is
 * empty, lacks a UILevelSelectionGrid, or has no entry for the level, so an earlier value never
 * remains.
 */
using CYVATRA.Level;
using CYVATRA.Level.UI;
using CYVATRA.Shared.Actions;
using UnityEngine;

namespace CYVATRA.Tutorial.Actions
{
    using elbeRo.StateMachine.Parameters;

    [AddComponentMenu("CYVATRA/Tutorial/Get Level Grid Item")]
    public class GetLevelGridItem : AbstractBlockingAction, ITutorialStateMachineAction
    {
        [SerializeField]
        private PlayableLevelData level;
        [SerializeField]
        private GameObjectParameter grid;
        [SerializeField]
        private GameObjectParameter result;
        
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            if (this.grid.Value)
            {
                var levelGrid = this.grid.Value.GetComponent<UILevelSelectionGrid>();

                if (levelGrid)
                {
                    var tutorialItem = levelGrid.GetItem(this.level);
                    // An item that is not found clears the result rather than keeping the old one.
                    this.result.Value = tutorialItem ? tutorialItem.cachedGameObject : null;
                    return;
                }
            }

            // This is reached when there is no grid object, or the object has no
            // UILevelSelectionGrid.
            this.result.Value = null;
        }
    }
}
