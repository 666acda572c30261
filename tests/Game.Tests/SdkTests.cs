using System.Collections.Generic;
using CYVATRA.UI.Menu;
using elbeRo.UI.UGUI.Transitions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SdkTests
    {
        [Fact]
        public void CanvasGroupTransitionFadesOverItsTimeAndBack()
        {
            TestData.ResetEngine();
            var panel = new GameObject("Panel");
            var group = panel.AddComponent<CanvasGroup>();
            group.alpha = 1f;
            var transition = panel.AddComponent<CanvasGroupAlphaTransition>();
            bool faded = false, shown = false;

            transition.TweenIn(() => faded = true);
            EngineLoop.Step(0.1f);
            Assert.Equal(0.6f, group.alpha, 3);
            Assert.False(faded);
            EngineLoop.Step(0.2f);
            Assert.Equal(0f, group.alpha);
            Assert.True(faded);

            transition.TweenOut(() => shown = true);
            EngineLoop.Run(20, 0.02f);
            Assert.Equal(1f, group.alpha);
            Assert.True(shown);
        }

        [Fact]
        public void MoreGamesButtonShowsWhenTheAdIsThereAndPlaysItToTheEnd()
        {
            TestData.ResetEngine();
            var log = new List<string>();
            Application.LogCallback onLog = (message, trace, type) => log.Add(message);
            Application.logMessageReceived += onLog;
            try
            {
                var button = new GameObject("MoreGames");
                var collider = button.AddComponent<BoxCollider>();
                var icon = new GameObject("Icon").AddComponent<UISprite>();
                icon.transform.parent = button.transform;
                icon.enabled = false;
                button.AddComponent<MoreGamesButton>();

                EngineLoop.Step(0.1f);
                Assert.True(icon.enabled);

                EngineInput.Click(button);
                EngineLoop.Run(3, 0.1f);

                Assert.True(collider.enabled);
                Assert.Contains("SpilSDK: More apps finished", log);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
        }
    }
}
