/*
 * Checks the more-games button. After one frame its child icon is enabled, and a click plays
 * through until the finish message appears in the log while the button's collider stays enabled.
 * Unity log output is collected into a list during the test, and the finally block always removes
 * the handler so later tests don't add to it.
 */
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
