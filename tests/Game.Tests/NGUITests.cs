using CYVATRA.Legacy;
using elbeRo.Legacy.NGUIExtensions.UI;
using UnityEngine;
using welviTix.NGUIExtensions.UI.ButtonTweens;
using Xunit;

namespace Game.Tests
{
    public class NGUITests
    {
        // A press tween set to react to clicks, shrinking its button to half size.
        private class ShrinkOnClick : AbstractUIButtonPressTween
        {
            public ShrinkOnClick()
            {
                trigger = Type.OnClick;
                time = 0.2f;
            }

            protected override AbstractTweenProperty CreateTweenProperty()
            {
                return new ScaleTweenProperty(new Vector3(0.5f, 0.5f, 0.5f));
            }

            protected override object GetTweenTarget()
            {
                return cachedTransform;
            }
        }

        // A grid that spawns one row per name on each fill.
        private class NameGrid : UIGridExtended
        {
            public string[] names = new string[0];

            public override void FillGrid()
            {
                foreach (string name in names)
                {
                    var row = new GameObject(name);
                    row.AddComponent<UIEmptyFillerItem>();
                    row.transform.SetParent(cachedTransform, false);
                }
                Grid.Reposition();
            }
        }

        [Fact]
        public void ClickedButtonTweenShrinksTheButton()
        {
            TestData.ResetEngine();
            var button = new GameObject("PlayButton");
            button.AddComponent<ShrinkOnClick>();

            EngineInput.Click(button);
            EngineLoop.Run(30);

            Assert.Equal(0.5f, button.transform.localScale.x, 3);
        }

        [Fact]
        public void GridExtensionPlacesNumbersAndScrollsToItsItems()
        {
            TestData.ResetEngine();
            var view = new GameObject("ScrollView");
            var scrollView = view.AddComponent<UIScrollView>();
            scrollView.movement = UIScrollView.Movement.Vertical;
            var gridObject = new GameObject("Grid");
            gridObject.SetActive(false);
            gridObject.transform.SetParent(view.transform, false);
            var grid = gridObject.AddComponent<UIGrid>();
            grid.arrangement = UIGrid.Arrangement.Vertical;
            grid.cellHeight = 50f;
            grid.sorting = UIGrid.Sorting.Alphabetic;
            var names = gridObject.AddComponent<NameGrid>();
            names.names = new[] { "C", "A", "B" };

            gridObject.SetActive(true);

            Assert.Equal(new[] { "A", "B", "C" }, names.Items.ConvertAll(i => i.name));
            Assert.Equal(new[] { 0, 1, 2 }, names.Items.ConvertAll(i => i.Index));
            Assert.Equal(-100f, names.Items[2].transform.localPosition.y);
            UIGridItem scrolledTo = null;
            names.ScrollTo(names.Items[2], item => scrolledTo = item);
            EngineLoop.Run(120);
            Assert.Same(names.Items[2], scrolledTo);
            Assert.Equal(100f, view.transform.localPosition.y, 2);
        }
    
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
            EngineLoop.Run(6, 0.1f);

            Assert.True(finished);
            Assert.Equal(WrapMode.Loop, sheet.wrapeMode);
            Assert.Equal(64, sheet.width);
            Assert.Equal(32, sheet.height);
        }
    }
}
