/*
 * Turns off input for any player agent inside this trigger and turns it back on when the agent
 * leaves; each entered agent is remembered once, so OnDestroy can restore input for agents still
 * inside.
 */
using UnityEngine;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using System.Collections.Generic;
using CYVATRA.Game;

namespace CYVATRA.Show
{
    public sealed class DisableControls : elbeRo.General.CachedMonoBehaviour
    {
        List<IPlayerAgent> agents = new List<IPlayerAgent>();

        void OnTriggerEnter(Collider col)
        {
            if (col != null)
            {
                IPlayerAgent p = col.GetComponent<IPlayerAgent>();
                if (p != null)
                {
                    p.Controls.InputEnabled = false;
                    if(!agents.Contains(p))
                        agents.Add(p);
                }
            }
        }

        void OnTriggerExit(Collider col)
        {
            if (col != null)
            {
                IPlayerAgent p = col.GetComponent<IPlayerAgent>();
                if (p != null)
                {
                    p.Controls.InputEnabled = true;
                    if (agents.Contains(p))
                        agents.Remove(p);
                }
            }
        }

        /// <summary>
        /// Destroying the object does not raise OnTriggerExit, so without this loop the agents
        /// still inside would keep their input disabled.
        /// </summary>
        void OnDestroy()
        {
            for (int i = 0; i < agents.Count; ++i)
            {
                agents[i].Controls.InputEnabled = true;
            }

            agents.Clear();
        }
    }
}
