/*
 * Marker state: entering it through TutorialRuntime.SetState raises OnFinished.
 */
using UnityEngine;

namespace CYVATRA.Tutorial.States
{
    public sealed class FinishState : AbstractTutorialState
    { }
}
