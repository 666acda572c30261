/*
 * Finds the settings asset for a season event type by taking the first database entry whose
 * SeasonEvent equals that type.
 */
using elbeRo.Database;
using UnityEngine;

namespace CYVATRA.Platform.SeasonEvents
{
    public sealed class SeasonEventsDatabase : AbstractDatabase<SeasonEventSettings>
    {
        public static SeasonEventSettings GetSeasonEventByType(GameLogic.SeasonEvent seasonEvent)
        {
            AbstractDatabase<SeasonEventSettings> iDatabase;
            Data.TryGetDatabase(out iDatabase);
            // When several entries share an event type, only the one FindFirst reaches first is
            // used.
            SeasonEventSettings settings = ((SeasonEventsDatabase)iDatabase).FindFirst(
                delegate(SeasonEventSettings item)
                {
                    return item.SeasonEvent == seasonEvent;
                });
            return settings;
        }
    }
}
