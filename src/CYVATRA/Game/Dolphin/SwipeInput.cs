/*
 * Holds the swipe tuning values and keeps them in step with the global config. Initialize loads
 * the config, copies the values in and subscribes to GlobalsChangedEvent, so later config changes
 * overwrite the fields again. Before Initialize runs, the fields keep their serialized or default
 * values.
 */
using System;
using elbeRo.EventSystems;
using CYVATRA.Events;

namespace CYVATRA.Game.Dolphin
{
    [System.Serializable]
    public sealed class SwipeInput
    {
        #region Serialized Variables
        //对应Globals中的配置
        public float swipePower;
        public float swipeLength;
        public float swipeAirForce;
        public float swipeAirDrag;
        public float swipeWaterForce;
        public float swipeWaterDrag;
        /// <summary>
        /// Default used only until UpdateConfig overwrites it from the config.
        /// </summary>
        public float swipeForceModifier = 11f;
        #endregion

        #region Public Functions
        public void Initialize()
        {
            // The config is loaded before UpdateConfig reads from it.
            ConfigGlobals.Init();

            this.UpdateConfig();
            // Every later GlobalsChangedEvent copies the config values in again.
            EventSystem.Instance.AddListener<GlobalsChangedEvent>(this.HandleGlobalsChangedEvent);
        }
        #endregion

        #region Event Handlers
        private void HandleGlobalsChangedEvent(GlobalsChangedEvent e)
        {
            this.UpdateConfig();
        }
        #endregion

        #region Private Functions
        private void UpdateConfig()
        {
            this.swipePower = ConfigGlobals.GetFloat(ControlGlobals.SwipePower);
            this.swipeLength = ConfigGlobals.GetFloat(ControlGlobals.SwipeLength);
            this.swipeAirForce = ConfigGlobals.GetFloat(ControlGlobals.AirForce);
            this.swipeAirDrag = ConfigGlobals.GetFloat(ControlGlobals.AirDrag);
            this.swipeWaterForce = ConfigGlobals.GetFloat(ControlGlobals.WaterForce);
            this.swipeWaterDrag = ConfigGlobals.GetFloat(ControlGlobals.WaterDrag);
            this.swipeForceModifier = ConfigGlobals.GetFloat(ControlGlobals.ForceModifier);
        }
        #endregion
    }
}
