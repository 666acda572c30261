/*
 * Describes one season event: the GameLogic.SeasonEvent it belongs to, replacement main-menu world
 * and trainer objects with a world position, and a free costume with auto-buy and auto-equip
 * flags. It also holds a list of component sub-assets that can be searched by type, and
 * SeasonEventsDatabase finds the entry for a given event.
 */
using System.Collections.Generic;
using elbeRo;
using elbeRo.Attributes;
using elbeRo.Database;
using CYVATRA.Game.Costumes;
using UnityEngine;
using elbeRo.AssetVerifier.Attributes;

namespace CYVATRA.Platform.SeasonEvents
{
    public sealed class SeasonEventSettings : IdAsset
    {
        [SerializeField]
        private GameLogic.SeasonEvent seasonEvent;

        [SerializeField, Header("World Replacement"), VerifyNotNull]
        private GameObject mainMenuWorld;

        [SerializeField]
        private Vector3 mainMenuWorldPosition = Vector3.zero;

        [SerializeField, Header("Trainer Replacement"), VerifyNotNull]
        private GameObject mainMenuTrainer;

        /// <summary>
        /// Unlike the world and trainer objects, this field is not marked VerifyNotNull, so an
        /// event may have no free costume and FreeCostume can then return null.
        /// </summary>
        [SerializeField, Header("Costume Settings")]
        private CostumeItem freeCostume;

        [SerializeField]
        private bool autoBuyCostume = true;

        [SerializeField]
        private bool autoEquipCostume = true;

        [SerializeField, HideInInspector, VerifyNotNull, VerifyContiguous]
        private List<AbstractSeasonEventComponent> components;

        public GameLogic.SeasonEvent SeasonEvent
        {
            get { return seasonEvent; }
        }

        public GameObject MainMenuWorld
        {
            get { return mainMenuWorld; }
        }

        public Vector3 MainMenuWorldPosition
        {
            get { return mainMenuWorldPosition; }
        }

        public GameObject MainMenuTrainer
        {
            get { return mainMenuTrainer; }
        }

        public CostumeItem FreeCostume
        {
            get { return freeCostume; }
            // The only writable property, so the free costume can be replaced at runtime; the
            // change is made on the asset instance.
            set { freeCostume = value; }
        }

        public bool AutoBuyCostume
        {
            get { return autoBuyCostume; }
        }

        public bool AutoEquipCostume
        {
            get { return autoEquipCostume; }
        }

        private void OnEnable()
        {
            // Guarantees a non-null list, so the lookup loops and GetComponents() never see null.
            if (components == null)
            {
                components = new List<AbstractSeasonEventComponent>();
            }
        }

        public AbstractSeasonEventComponent GetComponent(System.Type type)
        {
            var count = components.Count;
            for (var i = 0; i < count; i++)
            {
                AbstractSeasonEventComponent component = components[i];
                // Skips null or destroyed entries through the UnityEngine.Object bool check, and
                // returns the first entry whose type is the given type or derives from it.
                if (component && type.IsAssignableFrom(component.GetType()))
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponent<T>() where T : AbstractSeasonEventComponent
        {
            var count = components.Count;
            for (var i = 0; i < count; i++)
            {
                AbstractSeasonEventComponent component = components[i];
                if (component && typeof(T).IsAssignableFrom(component.GetType()))
                {
                    return component as T;
                }
            }
            return null;
        }

        public List<AbstractSeasonEventComponent> GetComponents(System.Type type)
        {
            // Collects every match in list order, and returns an empty list when nothing matches.
            var result = new List<AbstractSeasonEventComponent>();
            var count = components.Count;
            for (var i = 0; i < count; i++)
            {
                AbstractSeasonEventComponent component = components[i];
                if (component && type.IsAssignableFrom(component.GetType()))
                {
                    result.Add(component);
                }
            }
            return result;
        }

        public List<AbstractSeasonEventComponent> GetComponents()
        {
            // Hands out the backing list itself, not a copy, so edits by the caller change this
            // asset.
            return components;
        }

        public List<T> GetComponents<T>() where T : AbstractSeasonEventComponent
        {
            var result = new List<T>();
            var count = components.Count;
            for (var i = 0; i < count; i++)
            {
                AbstractSeasonEventComponent component = components[i];
                // Uses the same filter as GetComponents(Type), with each match cast to T.
                if (component && typeof(T).IsAssignableFrom(component.GetType()))
                {
                    result.Add(component as T);
                }
            }
            return result;
        }
    }
}
