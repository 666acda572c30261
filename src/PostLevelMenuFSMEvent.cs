/*
 * When this component's own menu is activated, after the base handling it also sends the
 * configured unlock event to every FSM in fsms; an empty event name sends nothing.
 */
using UnityEngine;

[AddComponentMenu("CYVATRA/Playmaker/PostLevelMenuFSMEvent")]
[RequireComponent(typeof(Menu))]
public class PostLevelMenuFSMEvent : PostMenuFSMEvent
{
    public string shouldUnlockLevelEvent;

    protected override void OnActivatedMenu(Menu m)
    {
        base.OnActivatedMenu(m);
        if (menu == m)
        {
            if (!string.IsNullOrEmpty(shouldUnlockLevelEvent))
            {
                foreach (PlayMakerFSM fsm in fsms)
                {
                    fsm.SendEvent(shouldUnlockLevelEvent);
                }
            }
        }
    }
}
