/*
 * Tutorial step whose Saved flag decides whether TutorialRecord stores it as progress.
 */
using CYVATRA.UI.Dialogues;
using UnityEngine;

namespace CYVATRA.Tutorial.States
{
    public sealed class TutorialState : AbstractTutorialState
    {
        [SerializeField] private bool saved;
        public bool Saved { get { return this.saved; } }
    }
}
