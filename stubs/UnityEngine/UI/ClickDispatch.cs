// Stand-in only (no Unity counterpart): turns a click the host sends (EngineInput.Click) into the pointer
// events Unity's EventSystem would send: down, up, then click, each to the nearest object up the hierarchy
// with an enabled handler (so Button and IPointer*Handler components react).
using System;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    internal static class ClickDispatch
    {
        [ModuleInitializer]
        internal static void Register()
        {
            EngineInput.Clicked += Click;
        }

        private static void Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return;
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = target.transform.position;
            data.pressPosition = data.position;
            data.pointerEnter = target;
            data.rawPointerPress = target;
            data.eligibleForClick = true;
            data.clickCount = 1;
            data.clickTime = Time.unscaledTime;
            data.hovered.Add(target);

            data.pointerPress = Send<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            Send<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
            GameObject clickHandler = FindHandler<IPointerClickHandler>(target);
            if (clickHandler == null) return;
            data.pointerPress = clickHandler;
            Send<IPointerClickHandler>(clickHandler, data, (h, d) => h.OnPointerClick(d));
        }

        private static bool Enabled(object handler)
        {
            Behaviour behaviour = handler as Behaviour;
            return behaviour == null || behaviour.isActiveAndEnabled;
        }

        /// <summary>The first object, from the target up, with an enabled handler of this kind.</summary>
        private static GameObject FindHandler<T>(GameObject target) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                foreach (T handler in t.GetComponents<T>())
                {
                    if (Enabled(handler)) return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>Calls the enabled handlers of that object; returns it (null when there is none).</summary>
        private static GameObject Send<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call) where T : class
        {
            GameObject handlerObject = FindHandler<T>(target);
            if (handlerObject == null) return null;
            foreach (T handler in handlerObject.GetComponents<T>())
            {
                if (Enabled(handler)) call(handler, data);
            }
            return handlerObject;
        }
    }
}
