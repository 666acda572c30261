/*
 * Base ScriptableObject for behaviour attached to a push notification. It keeps a reference to its
 * owning settings asset and an optional replacement message, and declares hooks that run when the
 * notification is shown or reset.
 */
using elbeRo.Attributes;
using elbeRo.Database;
using elbeRo.Localization;
using UnityEngine;

namespace CYVATRA.Platform.PushNotifications.Components
{
    public abstract class AbstractPushNotificationComponent : ScriptableObject
    {
        [SerializeField, HideInInspector]
        private PushNotificationSettings item;

        [SerializeField]
        private bool overrideMessage = false;

        [SerializeField, LocalizedString]
        private string newMessage = string.Empty;

        public PushNotificationSettings Item
        {
            get { return item; }
        }

        public bool OverrideMessage
        {
            get { return overrideMessage; }
        }

        public virtual string LocalizedNewMessage
        {
            get { return Localizer.Get(newMessage); }
        }

        /// <summary>
        /// Hides these sub-assets from the hierarchy view; subclasses that override OnEnable must
        /// call base to keep this.
        /// </summary>
        protected virtual void OnEnable()
        {
            hideFlags = HideFlags.HideInHierarchy;
        }

        public abstract void OnShown();

        public abstract void OnReset();
    }
}
