using System;

namespace elbeRo.Legacy.NGUIExtensions.Base
{
    /// <summary>
    /// A sprite as data: the atlas and the sprite's name in it. UISprite.ApplySerializedSprite
    /// shows it.
    /// </summary>
    [Serializable]
    public class SerializedSprite
    {
        public UIAtlas atlas;
        public string spriteName;
    }
}
