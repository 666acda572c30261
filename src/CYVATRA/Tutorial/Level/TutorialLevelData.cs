/*
 * Level data for tutorial levels. It holds the show settings the controller starts and an ads
 * switch. It always allows a retry, and each call to GetController creates a new
 * TutorialLevelController for this data.
 */
using CYVATRA.Level;
using CYVATRA.Show;
using UnityEngine;

namespace CYVATRA.Tutorial.Level
{
    public class TutorialLevelData : RegularLevelData
    {
        [SerializeField]
        private ShowSettings showSettings;
        [SerializeField]
        private bool allowAds;

        public ShowSettings ShowSettings { get { return this.showSettings; } }
        public override bool CanRetry { get { return true; } }
        public override bool AllowAds { get { return this.allowAds; } }

        public override PlayableLevelController GetController()
        {
            return new TutorialLevelController(this);
        }
    }
}
