/*
 * Calls HideAll on the shared trainer overlay singleton when this object is clicked.
 */
using UnityEngine;

public sealed class HideTutorialOverlay : MonoBehaviour
{
    private void OnClick()
    {
        MonoBehaviourSingleton<CYVATRA.UI.UITrainerOverlay>.Instance.HideAll();
    }
}
