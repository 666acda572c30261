/*
 * Checks that an animated sprite sheet plays its frames once, signals completion and sizes itself
 * to a single frame of the sheet.
 */
using CYVATRA.Legacy;
using elbeRo.Legacy.NGUIExtensions.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class NGUITests
    {
        [Fact]
        public void SpriteSheetPlaysItsFramesOnceAndStops()
        {
            TestData.ResetEngine();
            var atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
            atlas.texture = new Texture2D(256, 256);
            atlas.spriteList.Add(new UISpriteData { name = "coin", width = 128, height = 64 });
            var coin = new GameObject("Coin");
            coin.SetActive(false);
            var sheet = coin.AddComponent<UIAnimatedSpriteSheet>();
            sheet.atlas = atlas;
            sheet.spriteName = "coin";
            sheet.sheetWidth = 2;
            sheet.sheetHeight = 2;
            sheet.framesPerSecond = 10;
            sheet.playOnEnable = false;
            coin.SetActive(true);
            bool finished = false;

            sheet.StartCoroutine(sheet.PlayOnce(() => finished = true));
            // Six steps of a tenth of a second give 0.6 s, more than the 0.4 s that the four
            // frames of a 2 by 2 sheet take at 10 frames per second.
            EngineLoop.Run(6, 0.1f);

            Assert.True(finished);
            Assert.Equal(WrapMode.Loop, sheet.wrapeMode);
            // One frame is the sprite split by the sheet: 128 / 2 = 64 wide and 64 / 2 = 32 high.
            Assert.Equal(64, sheet.width);
            Assert.Equal(32, sheet.height);
        }
    }
}
