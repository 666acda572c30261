using System.Linq;
using elbeRo.UI.UGUI;
using elbeRo.UI.UGUI.Effects;
using elbeRo.UI.UGUI.LayoutGroups;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class UGUITests
    {
        [Fact]
        public void ClickOnALabelReachesTheEventListenerOfItsButton()
        {
            TestData.ResetEngine();
            var button = new GameObject("PlayButton");
            button.AddComponent<RectTransform>();
            var label = new GameObject("Label");
            label.transform.SetParent(button.transform, false);
            GameObject clicked = null;
            UGUIEventListener.Get(button).onPointerClick += go => clicked = go;

            EngineInput.Click(label);

            Assert.Same(button, clicked);
        }

        [Fact]
        public void TypewriterTextRevealsTheLettersOverTime()
        {
            TestData.ResetEngine();
            var caption = new GameObject("Caption");
            var text = caption.AddComponent<Text>();
            text.text = "ab cd";
            var typewriter = caption.AddComponent<TypewriterText>();
            typewriter.Speed = 0.1f;
            typewriter.Play();

            EngineLoop.Step(0.25f);
            byte[] alphas = text.meshVertices.Select(v => v.color.a).ToArray();

            Assert.Equal(Enumerable.Repeat((byte)255, 8).Concat(Enumerable.Repeat((byte)0, 8)), alphas);
            EngineLoop.Step(0.25f);
            Assert.All(text.meshVertices, v => Assert.Equal(255, v.color.a));
            Assert.False(typewriter.IsPlaying);
        }

        [Fact]
        public void RadialLayoutPutsTheActiveChildrenOnACircle()
        {
            TestData.ResetEngine();
            var wheel = new GameObject("Wheel");
            wheel.AddComponent<RectTransform>();
            var items = new RectTransform[5];
            for (int i = 0; i < items.Length; i++)
            {
                var item = new GameObject("Item" + i);
                items[i] = item.AddComponent<RectTransform>();
                item.transform.SetParent(wheel.transform, false);
            }
            items[4].gameObject.SetActive(false);

            wheel.AddComponent<RadialLayout>();

            Vector3[] expected = { new Vector3(0, 1, 0), new Vector3(1, 0, 0), new Vector3(0, -1, 0), new Vector3(-1, 0, 0) };
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.True((items[i].localPosition - expected[i]).magnitude < 1e-4f, items[i].name + " at " + items[i].localPosition);
            }
        }
    }
}
