/*
 * Collects the push notification settings that satisfy a predicate by walking the registered
 * database by index.
 */
using System;
using System.Collections.Generic;
using elbeRo.Database;
using UnityEngine;

namespace CYVATRA.Platform.PushNotifications
{
    public sealed class PushNotificationDatabase : AbstractDatabase<PushNotificationSettings>
    {
        public static List<PushNotificationSettings> GetNotifications(Predicate<PushNotificationSettings> predicate)
        {
            var list = new List<PushNotificationSettings>();
            AbstractDatabase<PushNotificationSettings> iDatabase;
		    // If no database is registered, the loop is skipped and an empty list is returned
		    // rather than null.
		    if (Data.TryGetDatabase(out iDatabase))
            {
                for (int i = 0; i < iDatabase.GetAssetCount(); i++)
                {
                    PushNotificationSettings item = iDatabase.GetAssetAt(i);

                    // Matches keep their database index order in the result.
                    if (predicate(item))
                    {
                        list.Add(item);
                    }
                }
            }
            return list;
        }
    }
}
