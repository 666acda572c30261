/*
 * Show action that writes the dolphin singleton's game object into a result parameter on state
 * enter, so later actions and conditions can target it.
 */
using CYVATRA.Game.Dolphin;
using CYVATRA.Show.Actions;
using UnityEngine;

namespace CYVATRA.Tutorial.Actions
{
    using elbeRo.StateMachine.Parameters;

    [AddComponentMenu("CYVATRA/Get Dolphin")]
    public class GetDolphin : AbstractShowAction
    {
        [SerializeField]
        private GameObjectParameter result;

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            result.Value = Dolphin.Instance.cachedGameObject;
        }
    }
}
