/*
 * Marker state: entering it through TutorialRuntime.SetState raises OnCanceled.
 */
using UnityEngine;

namespace CYVATRA.Tutorial.States
{
    public sealed class CancelState : AbstractTutorialState
    { }
}
