/*
 * Runs a tutorial trickset. Once the base instantiation reports completion, it gathers every
 * Objective under the trickset root into a list and subscribes to each one. When an objective
 * reports completion it is removed from that list. The bonus fish flag comes from the tutorial
 * trickset, and the audience bonus is fixed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Context = CYVATRA.Show.ShowRuntime;

namespace CYVATRA.Show.Tricks
{
    public sealed class TutorialTricksetRuntime : ObstacleTricksetRuntime
    {
        #region Properties

        public override bool ShouldSpawnBonusFish { get { return (Trickset as TutorialTrickset).ShouldSpawnBonusFish; } }

        #endregion


        #region Methods

        override protected IEnumerator InstantiateTricksetInternal(bool tween, Action onComplete)
        {
            // Objectives are gathered inside the completion callback, so the list fills only after
            // the base routine has built the trickset root. The caller's onComplete runs after
            // that.
            return base.InstantiateTricksetInternal(tween, () =>
            {
                var objectiveArray = TricksetRoot.GetComponentsInChildren<Objective>();

                for (int i = 0, imax = objectiveArray.Length; i < imax; ++i)
                {
                    var objective = objectiveArray[i];
                    objective.onObjectiveCompleted += this.HandleObjectiveCompletedEvent;
                    this.objectives.Add(objective);
                }

                if (onComplete != null)
                    onComplete();
            });
        }

        private void HandleObjectiveCompletedEvent(Objective objective)
        {
            if (this.objectives.Contains(objective))
                this.objectives.Remove(objective);
        }

        /// <summary>
        /// Always a bonus labelled Perfect worth 10, no matter how many objectives remain.
        /// </summary>
        public override AudienceBonusData GetAudienceBonus() { return new AudienceBonusData("Perfect", 10); }

        #endregion


        #region Members

        private List<Objective> objectives = new List<Objective>();

        #endregion


        #region Constructor

        public TutorialTricksetRuntime(TutorialTrickset trickset) : base(trickset) { }

        #endregion
    }
}
