/*
 * Exercises framework services (event dispatch, object pooling and localization) through game UI
 * components that each test builds by hand on bare GameObjects. Every test first resets the engine
 * state and sets private serialized fields by reflection through SetField. It then steps frames
 * with EngineLoop.Run and checks the state the components end in.
 */
using System.Reflection;
using CYVATRA.Multiplayer;
using CYVATRA.Multiplayer.UI;
using CYVATRA.Show;
using CYVATRA.UI;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Platform;
using elbeRo.Pooling;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestData;

namespace Game.Tests
{
    // The studio framework (elbeRo) through the game classes that use it.
    public class FrameworkTests
    {

        /// <summary>
        /// Sets the private label field through SetField and the public target directly, so Show
        /// has a label to write to and a transform to follow.
        /// </summary>
        private static UIAudienceCountUp CountUp(string name, Transform target)
        {
            var go = new GameObject(name);
            var countUp = go.AddComponent<UIAudienceCountUp>();
            SetField(countUp, "label", new GameObject("Label").AddComponent<UILabel>());
            countUp.target = target;
            return countUp;
        }

        [Fact]
        public void PauseEventReachesListeningCountUpButNotOneThatStoppedListening()
        {
            TestData.ResetEngine();
            var dolphin = new GameObject("Dolphin").transform;
            var listening = CountUp("Listening", dolphin);
            var stopped = CountUp("Stopped", dolphin);
            // Disabling this popup before Show means it misses the pause event, and the 180 frames
            // below let it run its course and drop its target.
            stopped.enabled = false;
            listening.Show("+10", Color.white);
            stopped.Show("+10", Color.white);

            EventSystem.Instance.SendEvent<GamePauseEvent>(e => e.Paused = true);
            EngineLoop.Run(180);

            // The paused popup still holds (and follows its target); the other one has gone.
            Assert.Same(dolphin, listening.target);
            Assert.Null(stopped.target);
        }

        [Fact]
        public void CollectMessageReturnsToPoolAndIsReused()
        {
            TestData.ResetEngine();
            var prefab = new GameObject("CollectMessage");
            // The prefab is kept inactive, so the copy from GameObjectPool.Instantiate has to be
            // activated by hand before DropOut.
            prefab.SetActive(false);
            var image = new GameObject("Image").AddComponent<UISprite>();
            image.transform.SetParent(prefab.transform, false);
            SetField(prefab.AddComponent<CollectMessage>(), "image", image);

            GameObject first = GameObjectPool.Instantiate(prefab);
            first.SetActive(true);
            first.GetComponent<CollectMessage>().DropOut(Vector3.zero, new Vector3(2f, 1f, 0f));
            EngineLoop.Run(90);

            // After 90 frames the drop-out has ended and the message has deactivated itself, and
            // the pool then hands back that same object instead of a new copy.
            Assert.False(first.activeSelf);
            Assert.Same(first, GameObjectPool.Instantiate(prefab));
        }

        [Fact]
        public void AudienceMessageShowsLocalizedText()
        {
            TestData.ResetEngine();
            var go = new GameObject("AudienceMessage");
            var label = go.AddComponent<UILabel>();
            go.AddComponent<AudienceMessage>();

            // The test never sets the label's text, so this string comes from AudienceMessage's
            // localized lookup when the component is added.
            Assert.Equal("Nobody is watching yet", label.text);
        }
    }
}
