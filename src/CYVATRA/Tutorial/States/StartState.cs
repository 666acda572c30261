/*
 * Marker state: entering it through TutorialRuntime.SetState raises OnStarted.
 */
using UnityEngine;

namespace CYVATRA.Tutorial.States
{
    public sealed class StartState : AbstractTutorialState
    { }
}
