/*
 * Configures one local notification: localization keys for the title and message, a delay, a
 * recurring flag and a list of component sub-assets. Schedule time and an executed flag are kept
 * in player prefs keyed by the asset name. PushNotificationManager writes TimeScheduled when it
 * schedules, ExecuteBehaviour runs the components' OnShown hooks, and Reset clears both values for
 * recurring entries. Components are found by type through the GetComponent helpers.
 */
using System;
using System.Collections.Generic;
using elbeRo;
using elbeRo.Attributes;
using elbeRo.Database;
using elbeRo.Utilities;
using elbeRo.Localization;
using elbeRo.Platform;
using CYVATRA.Platform.PushNotifications.Components;
using UnityEngine;
using elbeRo.AssetVerifier.Attributes;

namespace CYVATRA.Platform.PushNotifications
{
    public sealed class PushNotificationSettings : IdAsset
    {
        [SerializeField, LocalizedString, HideInInspector]
        private string title;

        [SerializeField, LocalizedString, HideInInspector]
        private string message;

        [SerializeField, elbeRo.Attributes.TimeSpan]
        private float time;

        [SerializeField]
        private bool recurring = true;

        [SerializeField, HideInInspector, VerifyNotNull, VerifyContiguous]
        private List<AbstractPushNotificationComponent> components;

        public string Title
        {
            get { return title; }
        }

        public string LocalizedMessage
        {
            get
            {
                // Only the first component found is checked; if it overrides the message, its
                // localized text replaces this asset's message.
                AbstractPushNotificationComponent component = GetComponent<AbstractPushNotificationComponent>();
                if (component && component.OverrideMessage)
                {
                    return component.LocalizedNewMessage;
                }
                return Localizer.Get(message);
            }
        }

        public DateTime TimeScheduled
        {
            // DateTime.MaxValue marks an unscheduled notification, so WasShown stays false until a
            // time is set.
            get { return PlayerPrefsManager.GetObject(name + ".TimeScheduled", DateTime.MaxValue); }
            set { PlayerPrefsManager.SetObject(name + ".TimeScheduled", value); }
        }

        public bool WasShown
        {
            // True once the local clock reaches the stored due time: a notification due at 10:00
            // gives true from 10:00 onward. This reflects only the time, not whether the platform
            // delivered anything.
            get { return DateTime.Now >= TimeScheduled; }
        }

        public bool WasBehaviourExecuted
        {
            get { return PlayerPrefsManager.GetBool(name + ".WasBehaviourExecuted"); }
            private set { PlayerPrefsManager.SetBool(name + ".WasBehaviourExecuted", value); }
        }

        public System.TimeSpan Duration
        {
            get { return time.ToTimeSpan(); }
        }

        private void OnEnable()
        {
            // Assets serialized without a list get an empty one, so the loops below never meet a
            // null list.
            if (components == null)
            {
                components = new List<AbstractPushNotificationComponent>();
            }
        }

        public void Reset()
        {
            // Non-recurring notifications keep their schedule and executed flag, so for them Reset
            // does nothing.
            if (recurring)
            {
                TimeScheduled = DateTime.MaxValue;
                WasBehaviourExecuted = false;

                for (int i = 0; i < components.Count; i++)
                {
                    components[i].OnReset();
                }
            }
        }

        public void ExecuteBehaviour()
        {
            // The flag is set before the components run, so it is already true even if an OnShown
            // hook throws.
            WasBehaviourExecuted = true;

            var count = components.Count;
            for (var i = 0; i < count; i++)
            {
                AbstractPushNotificationComponent component = components[i];
                component.OnShown();
            }
        }

        public AbstractPushNotificationComponent GetComponent(Type type)
        {
            var count = components.Count;
            for (var i = 0; i < count; i++)
            {
                AbstractPushNotificationComponent component = components[i];
                // The UnityEngine.Object bool check skips null or destroyed entries. Entries of
                // the given type or a subclass match, and the first match in list order wins.
                if (component && type.IsAssignableFrom(component.GetType()))
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponent<T>() where T : AbstractPushNotificationComponent
        {
            var count = components.Count;
            for (var i = 0; i < count; i++)
            {
                AbstractPushNotificationComponent component = components[i];
                if (component && typeof(T).IsAssignableFrom(component.GetType()))
                {
                    return component as T;
                }
            }
            return null;
        }

        public List<AbstractPushNotificationComponent> GetComponents(Type type)
        {
            var result = new List<AbstractPushNotificationComponent>();
            var count = components.Count;
            for (var i = 0; i < count; i++)
            {
                AbstractPushNotificationComponent component = components[i];
                if (component && type.IsAssignableFrom(component.GetType()))
                {
                    result.Add(component);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the backing list itself, so any change by the caller alters this asset's
        /// components.
        /// </summary>
        public List<AbstractPushNotificationComponent> GetComponents()
        {
            return components;
        }

        public List<T> GetComponents<T>() where T : AbstractPushNotificationComponent
        {
            var result = new List<T>();
            var count = components.Count;
            for (var i = 0; i < count; i++)
            {
                AbstractPushNotificationComponent component = components[i];
                // Uses the same matching as the non-generic overload, with each result cast to T.
                if (component && typeof(T).IsAssignableFrom(component.GetType()))
                {
                    result.Add(component as T);
                }
            }
            return result;
        }
    }
}
