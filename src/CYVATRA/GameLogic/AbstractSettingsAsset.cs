/*
 * Gives each settings type T a lazily loaded asset. The first access to Instance loads every T
 * under Resources and caches the first one. Each closed generic type has its own static
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.GameLogic
{
    public abstract class AbstractSettingsAsset<T> : AbstractSettings where T : AbstractSettings
    {
        protected AbstractSettingsAsset()
        {
        }

        public static T Instance
        {
            get
            {
                if (!instances.ContainsKey(typeof(T)))
                {
                    T[] settings = Resources.LoadAll<T>(string.Empty);
                    if (settings != null && settings.Length > 0)
                        instances[typeof(T)] = settings[0];

                    // A failed lookup is not cached, so every later access searches Resources
                    // again and logs the error again.
                    if (!instances.ContainsKey(typeof(T)))
                    {
                        Debug.LogError("No Asset found for " + typeof(T).Name);
                        return null;
                    }
                }

                return instances[typeof(T)];
            }
        }

        static Dictionary<System.Type, T> instances = new Dictionary<System.Type, T>();
    }
}
