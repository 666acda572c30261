/*
 * Contract for a news entry: a display gate, a click handler, an image and a localized title.
 */
using elbeRo.Legacy.NGUIExtensions.Base;
namespace CYVATRA.Platform.News
{
    public interface INews
    {
        bool CanBeDisplayed { get; }

        void OnClick();
        SerializedSprite GetImage();
        string GetLocalizedTitle();
    }
}
