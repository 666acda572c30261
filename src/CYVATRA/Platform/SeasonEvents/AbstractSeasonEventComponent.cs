/*
 * Base ScriptableObject for season-event add-ons: it holds its owning SeasonEventSettings, hides
 * itself from the hierarchy on enable, and leaves the special-behaviour hook to subclasses.
 */
using elbeRo.Attributes;
using elbeRo.Database;
using UnityEngine;

namespace CYVATRA.Platform.SeasonEvents
{
    public abstract class AbstractSeasonEventComponent : ScriptableObject
    {
        [SerializeField, HideInInspector]
        private SeasonEventSettings seasonSettings;

        public SeasonEventSettings SeasonSettings
        {
            get { return seasonSettings; }
        }

        protected virtual void OnEnable()
        {
            hideFlags = HideFlags.HideInHierarchy;
        }

        public abstract void OnSpecialBehaviour();
    }
}
