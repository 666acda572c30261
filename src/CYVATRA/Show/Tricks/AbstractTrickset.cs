using System.Collections.Generic;
using elbeRo.Attributes;
using elbeRo.Database;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
    /// <summary>
    /// The tricks list containing jumps and effects which should be done in a level.
    /// </summary>
    public abstract class AbstractTrickset : IdAsset
    {
        [SerializeField] [Tooltip("Activate to place the dolphin before the trickset spawns")]
        private bool shouldPlaceDolphin = false;

        /// <summary>
        /// Whether the dolphin should be placed before the trickset spawns.
        /// </summary>
        public bool ShouldPlaceDolphin
        {
            get
            {
                return shouldPlaceDolphin;
            }
            set
            {
                shouldPlaceDolphin = value;
            }
        }

        /// <summary>
        /// Only shown in the inspector when shouldPlaceDolphin is set.
        /// </summary>
        [SerializeField] [Tooltip("The position where the doplhin should be placed before trickset spawns")] [HideIf("shouldPlaceDolphin", false)]
        private Vector3 placeDolphinPosition = new Vector3(-15f, 40f, 0f);

        /// <summary>
        /// The position where the dolphin should be placed.
        /// </summary>
        public Vector3 PlaceDolphinPosition
        {
            get
            {
                return placeDolphinPosition;
            }
            set
            {
                placeDolphinPosition = value;
            }
        }
		
		[SerializeField]
		private float timeBonus = 0f;

		/// <summary>
		/// The trick prefabs.
		/// </summary>
		/// <value>The trick prefabs.</value>
		public abstract List<TricksetElement> TrickPrefabs
		{
			get;
			set;
		}

        /// <summary>
        /// Gets the save path.
        /// </summary>
        public static string GetSavePath
        {
            get
            {
                // Application.dataPath points inside the build on devices, so saving there only
                // works in the editor.
                return Application.dataPath;
            }
        }

        public float TimeBonus {
			get {
				return timeBonus;
			}
			set {
				timeBonus = value;
			}
		}

        public virtual bool IsDolphinInputAllowed
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or calculates the trickset runtime.
        /// </summary>
        /// <returns>The runtime.</returns>
        public abstract AbstractTricksetRuntime GetRuntime();
        
		/// <summary>
		/// Gets the audience bonus.
		/// </summary>
		/// <returns>The audience bonus.</returns>
		/// <param name="time">Time.</param>
		public abstract AudienceBonusData GetAudienceBonus (float time);
    }
}
