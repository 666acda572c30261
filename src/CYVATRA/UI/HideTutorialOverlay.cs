/*
 * On click, clears all queued trainer messages and hides the trainer overlay.
 */
using UnityEngine;
using elbeRo.Singleton;
using CYVATRA.UI.Dialogues;

namespace CYVATRA.UI
{
    public sealed class HideTutorialOverlay : MonoBehaviour
    {
        private void OnClick() { MonoBehaviourSingleton<UITrainerOverlay>.Instance.HideAll(); }
    }
}
