namespace CYVATRA.Show.Tricks
{
    using elbeRo;
    using elbeRo.General;
    using elbeRo.Pooling;
    using elbeRo.Utilities;
    using CYVATRA.Events;
    using CYVATRA.Game.Dolphin;
    using System;
    using UnityEngine;

    /// <summary>
    /// this class manages the displays and text associated with the big air record tricks.
    /// </summary>
    [RequireComponent(typeof(Objective))]
    [AddComponentMenu("CYVATRA/Show/Objective/BigAirRecord")]
    public sealed class BigAirRecord : CachedMonoBehaviour
    {
        #region fields

        /// <summary>
        /// The target height shown on the indicator (in UI sizes)
        /// </summary>
        [SerializeField]
        float displayHeightTarget = 10.0f;

        /// <summary>
        /// The maximum possible height the indicator can show (in UI sizes)
        /// </summary>
        [SerializeField]
        float displayHeightTopPoint = 30.0f;

        /// <summary>
        /// The total height of the mesh used to display the indicator (in meters)
        /// </summary>
        [SerializeField]
        float meshHeightInWorldMeter = 22.5f;

        /// <summary>
        /// The target indicator that indicates the target height
        /// </summary>
        [SerializeField]
        GameObject targetIndicator;

        /// <summary>
        /// The text of the target indicator
        /// </summary>
        [SerializeField]
        UILabel targetIndicatorText;

        /// <summary>
        /// The height indicator that indicates the dolphin's height
        /// </summary>
        [SerializeField]
        GameObject heightIndicator;

        /// <summary>
        /// The text of the height indicator
        /// </summary>
        [SerializeField]
        UILabel heightIndicatorText;

        /// <summary>
        /// This special effect will be instantiated when a target is hit
        /// </summary>
        [SerializeField]
        GameObject effectPrefab;

        /// <summary>
        /// An Objective component is fetched to check whether or not this record can be reached (Show is completed)
        /// </summary>
        Objective objective;

        /// <summary>
        /// The conversation factor from the values that are shown on the indicator to world meters
        /// </summary>
        float displayToWorldConversion = 0;

        /// <summary>
        /// The height of the target indicator in world meters
        /// </summary>
        float heightTargetInWorldMeter = 0;

        /// <summary>
        /// Whether the dolphin was at the target height in the previous frame
        /// </summary>
        bool wasAtTarget = false;

        /// <summary>
        /// The displayed height, containing: {0} - <see cref="heightIndicatorText"/>
        /// </summary>
        const string FORMAT_STRING = "{0}m";

        #endregion fields

        #region MonoBehaviour functions

        protected override void Awake()
        {
            base.Awake();
            this.objective = this.GetComponent<Objective>();

            // Metres per display unit; with the defaults 22.5 / 30 = 0.75, so a display target of
            // 10 gives 7.5 m.
            this.displayToWorldConversion = this.meshHeightInWorldMeter / this.displayHeightTopPoint;
            // Both this and the conversion are computed once, so inspector changes after Awake
            // have no effect on the target.
            this.heightTargetInWorldMeter = this.displayToWorldConversion * this.displayHeightTarget;

            // Set the target indicator height
            if (this.targetIndicator)
            {
                Vector3 pos = this.targetIndicator.transform.localPosition;
                pos.y = this.heightTargetInWorldMeter;
                this.targetIndicator.transform.localPosition = pos;
            }

            if (this.targetIndicatorText)
            {
                // The label is floored, so a 7.5 m target reads "7m".
                this.targetIndicatorText.text = String.Format(FORMAT_STRING, Mathf.FloorToInt(this.heightTargetInWorldMeter));
            }
        }

        private void Update()
        {
            if (Dolphin.Instance)
            {
                // Get the current height of the dolphin
                float currentDoplphinHeight;
                {
                    Vector3 dolphinPosition = Dolphin.Instance.cachedTransform.position;
                    // Height is measured relative to this object's origin, not to the water or
                    // world zero.
                    currentDoplphinHeight = dolphinPosition.y - this.cachedTransform.position.y;
                }

                // Make sure the heights are within range
                currentDoplphinHeight = Mathf.Clamp(currentDoplphinHeight, 0, this.heightTargetInWorldMeter);

                // Update the height indicator
                if (this.heightIndicator)
                {
                    Vector3 pos = this.heightIndicator.transform.localPosition;
                    pos.y = currentDoplphinHeight;
                    this.heightIndicator.transform.localPosition = pos;
                }

                // Update the height text
                if (this.heightIndicatorText)
                {
                    this.heightIndicatorText.text = String.Format(FORMAT_STRING, Mathf.FloorToInt(currentDoplphinHeight));
                }

                // Check if the objective was reached
                bool atTarget = currentDoplphinHeight >= this.heightTargetInWorldMeter;
                if (atTarget && !this.wasAtTarget)
                {
                    // Only set this objective complete when it was actually reached
                    this.objective.SetCompleted(Dolphin.Instance);

                    // Special effect
                    GameObjectPool.Instantiate(this.effectPrefab, null, this.heightIndicator.transform.position);
                }
                this.wasAtTarget = atTarget;
            }
        }
        #endregion MonoBehaviour functions
    }
}
