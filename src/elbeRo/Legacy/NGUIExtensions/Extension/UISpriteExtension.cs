using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.Base;

/// <summary>
/// Shows a SerializedSprite on a UISprite. In the global namespace, so that every caller sees it.
/// </summary>
public static class UISpriteExtension
{
    /// <summary>
    /// Takes the atlas and sprite name. makePixelPerfect sizes the widget to the sprite. A sprite
    /// missing from its atlas keeps the name (nothing shows) and, with showNotFound, is logged.
    /// A null SerializedSprite leaves the sprite as it is.
    /// </summary>
    public static void ApplySerializedSprite(this UISprite sprite, SerializedSprite serializedSprite, bool makePixelPerfect = false, bool showNotFound = false)
    {
        if (!sprite || serializedSprite == null)
            return;

        sprite.atlas = serializedSprite.atlas;
        sprite.spriteName = serializedSprite.spriteName;

        bool found = serializedSprite.atlas && serializedSprite.atlas.GetSprite(serializedSprite.spriteName) != null;
        if (found)
        {
            if (makePixelPerfect)
                sprite.MakePixelPerfect();
        }
        else if (showNotFound)
        {
            Debug.LogWarning("Sprite not found: " + serializedSprite.spriteName, sprite);
        }
    }
}
