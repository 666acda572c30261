using elbeRo.Legacy.NGUIExtensions.UI;
using elbeRo.Localization;
/// <summary> Shows a tooltip while the mouse hovers over the UI item this script is attached to. </summary>
public class UIShowTooltip : UIBase
{
    public string text;

    public bool localize = true;

    /// <summary>
    /// Called with show false when hovering ends. Empty text also hides any tooltip.
    /// </summary>
    private void OnTooltip(bool show)
    {
        if (show && !string.IsNullOrEmpty(text))
        {
            string tooltipText = text;

            if (localize)
                tooltipText = Localizer.Get(tooltipText);

            UITooltip.ShowText(tooltipText);
        }
        else
        {
            UITooltip.ShowText(null);
        }
    }
}
