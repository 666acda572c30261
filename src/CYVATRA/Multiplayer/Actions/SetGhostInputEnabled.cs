/*
 * Switches the active ghost's input on or off from a bool parameter when the state is entered, and
 * logs a warning instead when no ghost instance exists.
 */
using elbeRo.Singleton;
using elbeRo.StateMachine.Parameters;
using CYVATRA.Multiplayer;
using CYVATRA.Show.Actions;
using UnityEngine;

namespace CYVATRA.Multiplayer.Actions
{
    [AddComponentMenu("CYVATRA/Multiplayer/Set Ghost Input Enabled")]
    public class SetGhostInputEnabled : AbstractShowAction
    {
        [SerializeField]
        private BoolParameter enable;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            if (Ghost.Instance)
            {
                Ghost.Instance.Controls.InputEnabled = enable.Value;
            }
            else
            {
                Debug.LogWarning("No active ghost to enable/disable!");
            }
        }
    }
}
