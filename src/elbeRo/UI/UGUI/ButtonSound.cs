/*
 * Plays an audio object through AudioManager when one chosen pointer event reaches this object.
 * Awake subscribes Play once to the matching UGUIEventListener event. Event types the switch does
 * not cover subscribe nothing, so no sound plays for them.
 */
using elbeRo.Annotations;
using elbeRo.Audio;
using elbeRo.General;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace elbeRo.UI.UGUI
{
    [AddComponentMenu("elbeRo/UI/UGUI/UGUI: Button Sound")]
    public class ButtonSound : CachedMonoBehaviour
    {
        [SerializeField]
        [FormerlySerializedAs("onClickSound")]
        private AudioObject sound;

        [SerializeField] private EventTriggerType eventType = EventTriggerType.PointerUp;

        [UsedImplicitly]
        protected override void Awake()
        {
            base.Awake();
            switch (eventType)
            {
                case EventTriggerType.PointerClick:
                    UGUIEventListener.Get(cachedGameObject).onPointerClick += Play;
                    break;
                case EventTriggerType.PointerDown:
                    UGUIEventListener.Get(cachedGameObject).onPointerDown += Play;
                    break;
                case EventTriggerType.PointerUp:
                    UGUIEventListener.Get(cachedGameObject).onPointerUp += Play;
                    break;
                case EventTriggerType.PointerEnter:
                    UGUIEventListener.Get(cachedGameObject).onPointerEnter += Play;
                    break;
                case EventTriggerType.PointerExit:
                    UGUIEventListener.Get(cachedGameObject).onPointerExit += Play;
                    break;
            }
        }

        /// <summary>
        /// Checks sound and enabled at play time, so disabling the component or clearing the sound
        /// mutes it without unsubscribing. The GameObject argument is ignored.
        /// </summary>
        public void Play(GameObject go)
        {
            if (sound && enabled)
            {
                AudioManager.Play(sound);
            }
        }
    }
}
