/*
 * A Veedi subclass bound to a level id, with serialized options for showing the latest level and
 * for the blink colour.
 */
using UnityEngine;

namespace CYVATRA.UI
{
    using Level;

    public sealed class VeediCYVATRA : Veedi
    {
        /// <summary>
        /// Stays at -1 until a level id is assigned.
        /// </summary>
        private int levelId = -1;

        [SerializeField]
        private bool showLatestLevel;

        [SerializeField]
        private Color blinkColor = Color.green;

        private GoTween activeTween;

        public int LevelId
        {
            get
            {
                return levelId;
            }

            set
            {
                // Assigning an id whose level is unavailable deactivates this object, but the id
                // is stored anyway.
                if (!isLevelAvailable(value))
                {
                    gameObject.SetActive(false);
                }

                levelId = value;
            }
        }

        public void Awake()
        {

        }

        public void OnEnable()
        {

        }

        public void OnDisable()
        {

        }

        public void CallVeedi(GameObject go)
        {

        }

        public void CheckLevelAvailability(int level = -1, bool forceNewId = false)
        {

        }

        public void Blink()
        {

        }

        public void ClearBlink()
        {

        }

        private void FadeToColor(Color color, bool proceed = true)
        {

        }
    }
}
