/*
 * Plays an AudioObject through AudioManager when the NGUI event chosen by the trigger field
 * reaches this component. Hover and press changes are filtered so only the matching edge plays,
 * and selection under a controller scheme is treated as hover.
 */
using UnityEngine;
using elbeRo.General;
using elbeRo.Audio;

namespace elbeRo.Legacy.NGUIExtensions.UI.Audio
{
    public class UISound : CachedMonoBehaviour
    {
        public enum Trigger
        {
            OnClick,
            OnMouseOver,
            OnMouseOut,
            OnPress,
            OnRelease,
            Custom,
        }

        [SerializeField]
        AudioObject audioObject;
        [SerializeField]
        Trigger trigger;

        /// <summary>
        /// Last seen hover state, or pressed state when the trigger is OnPress, used to drop
        /// repeated identical events.
        /// </summary>
        bool isOver;

        void OnHover(bool isOver)
        {
            // Only the OnMouseOver trigger filters duplicate hover events; OnMouseOut plays on
            // every hover-false event.
            if (trigger == Trigger.OnMouseOver)
            {
                if (this.isOver == isOver)
                    return;
                this.isOver = isOver;
            }

            if (enabled)
            {
                if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))
                {
                    Play();
                }
            }
        }

        void OnPress(bool isPressed)
        {
            // With the OnPress trigger, repeated press-down events are ignored until a release is
            // seen; OnRelease has no such filtering.
            if (trigger == Trigger.OnPress)
            {
                if (isOver == isPressed)
                    return;
                isOver = isPressed;
            }

            if (enabled)
            {
                if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
                {
                    Play();
                }
            }
        }

        void OnClick()
        {
            if ((enabled == true) && (trigger == Trigger.OnClick))
            {
                this.Play();
            }
        }

        void OnSelect(bool isSelected)
        {
            if (enabled)
            {
                // A deselect always counts as hover-out, while a select counts as hover-in only
                // under controller input, where selection stands in for the pointer.
                if (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller)
                    this.OnHover(isSelected);
            }
        }

        /// <summary>
        /// Without an assigned AudioObject nothing plays, so a misconfigured component stays
        /// silent.
        /// </summary>
        public void Play()
        {
            if (audioObject)
                AudioManager.Play(audioObject);
        }
    }
}
