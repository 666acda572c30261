/*
 * Runs the promo-code menu from start to finish on a fresh data folder. The menu's child objects
 * are built by hand and put into its private fields by reflection, and only then is the object
 * switched on, so its start-up code sees them wired. One code is rejected, another is accepted,
 * and the menu is opened again through a menu-switch event, with the active screen and the coin
 * balance checked at each step.
 */
using System;
using System.IO;
using System.Reflection;
using CYVATRA;
using CYVATRA.GameLogic;
using CYVATRA.UI;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.UI.Window;
using UnityEngine;
using Xunit;
using static Game.Tests.TestData;

namespace Game.Tests
{
    // The files brought in last: the promo-code menu.
    public class RestTests
    {

        [Fact]
        public void APromoCodeGivesItsCoinsOnceAndAWrongCodeShowsTheError()
        {
            // This class has no wrapper of its own, so the statically imported
            // TestData.WithNewDataFolder is used, and the engine reset and settings set-up happen
            // inside the lambda.
            WithNewDataFolder(() =>
            {
                TestData.ResetEngine();
                GameSettings.Initialize();
                new GameObject("MenuManager").AddComponent<MenuManager>();
                new GameObject("CameraFade").AddComponent<CameraFade>();
                var go = new GameObject("PromoCode");
                // The object stays inactive while components and fields are added, so the menu's
                // enable-time code runs only once, at go.SetActive(true), with everything in
                // place.
                go.SetActive(false);
                var menu = go.AddComponent<UIPromoCodeMenu>();
                var submit = new GameObject("Submit");
                var error = new GameObject("Error");
                var enter = new GameObject("EnterCode");
                var success = new GameObject("Success");
                var used = new GameObject("AlreadyUsed");
                var input = new GameObject("CodeInput").AddComponent<UIInput>();
                // As the menu's prefab wires it: the input's submit runs the menu's handler.
                input.onSubmit.Add(new EventDelegate(menu.HandleCodeInputSubmitEvent));
                SetField(menu, "submitButton", submit);
                SetField(menu, "errorLabel", error);
                SetField(menu, "codeInput", input);
                SetField(menu, "enterCodeScreen", enter);
                SetField(menu, "successScreen", success);
                SetField(menu, "alreadyUsedScreen", used);
                go.SetActive(true);
                Assert.True(enter.activeSelf);
                Assert.False(error.activeSelf);

                input.value = "123456";
                // A rejected code shows the error label, clears the input and credits no coins.
                submit.SendMessage("OnClick");
                Assert.True(error.activeSelf);
                Assert.Equal(string.Empty, input.value);
                Assert.Equal(0, LocalPlayer.GetCredits(MoneyType.Coin));

                input.value = "114499";
                submit.SendMessage("OnClick");
                // The 120 frames give the accepted code's payout and screen change time to finish
                // before they are checked.
                EngineLoop.Run(120);
                Assert.Equal(300000, LocalPlayer.GetCredits(MoneyType.Coin));
                Assert.True(success.activeSelf);
                Assert.False(enter.activeSelf);

                // Opened again, the menu shows the code as used.
                EventSystem.Instance.SendEvent<MenuSwitchEvent>(e => e.Menu = menu);
                Assert.True(used.activeSelf);
                Assert.False(success.activeSelf);
                Assert.False(enter.activeSelf);
            });
        }
    }
}
