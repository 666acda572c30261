/*
 * Base asset for a news entry: it stores the title and message as serialized localization keys,
 * and leaves each subclass to decide when the entry shows, what a click does and which image it
 * uses.
 */
using elbeRo;
using elbeRo.Attributes;
using elbeRo.Database;
using elbeRo.Utilities;
using CYVATRA.Game.Costumes;
using CYVATRA.Platform.PushNotifications;
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.Base;
using elbeRo.Localization;

namespace CYVATRA.Platform.News
{
    public abstract class AbstractNewsSettings : IdAsset, INews
    {
        [SerializeField, LocalizedString, HideInInspector]
        private string title;
        
        [SerializeField, LocalizedString, HideInInspector]
        private string message;

        public string Title
        {
            get { return title; }
        }

        public string Message
        {
            get { return message; }
        }

        /// <summary>
        /// Title returns the raw key, while this method resolves it through Localizer; Message has
        /// no localized counterpart here.
        /// </summary>
        public string GetLocalizedTitle()
        {
            return Localizer.Get(title);
        }

        public abstract bool CanBeDisplayed { get; }

        public abstract void OnClick();

        public abstract SerializedSprite GetImage();
    }
}
