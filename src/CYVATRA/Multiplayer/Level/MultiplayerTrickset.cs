using System.Collections.Generic;
using CYVATRA.Show.Tricks;
using UnityEngine;

namespace CYVATRA.Multiplayer.Level
{
	public class MultiplayerTrickset : AbstractTrickset
	{
		#region Properties

        [SerializeField]
        [Tooltip("The position where the left player should be placed before trickset spawns")]
        private Vector3 leftPlayerPosition = new Vector3(-15f, 40f, 0f);

        [SerializeField]
        [Tooltip("The position where the right player should be placed before trickset spawns")]
        private Vector3 rightPlayerPosition = new Vector3(15f, 40f, 0f);

        [SerializeField]
		private List<TricksetElement> trickPrefabs = new List<TricksetElement>();

		/// <summary>
		/// Folder under the project's data path where trickset prefabs are kept, e.g.
		/// &lt;dataPath&gt;/Multiplayer/Prefabs/Tricksets.
		/// </summary>
		public static string GetSavePath
		{
			get
			{
				string path = System.IO.Path.Combine(Application.dataPath, "Multiplayer");
				path = System.IO.Path.Combine(path, "Prefabs");
				path = System.IO.Path.Combine(path, "Tricksets");
				return path;
			}
		}

		/// <summary>
		/// Gets or sets the trick prefabs.
		/// </summary>
		/// <value>The trick prefabs.</value>
		public override List<TricksetElement> TrickPrefabs
		{
			get { return trickPrefabs; }
			set { trickPrefabs = value; }
		}

        public Vector3 LeftPlayerPosition
        {
            get { return leftPlayerPosition; }
            set { leftPlayerPosition = value; }
        }

        public Vector3 RightPlayerPosition
        {
            get { return rightPlayerPosition; }
            set { rightPlayerPosition = value; }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Gets the runtime version of this trickset.
        /// </summary>
        /// <returns>The runtime instance.</returns>
        public override AbstractTricksetRuntime GetRuntime()
		{
			return new MultiplayerTricksetRuntime(this);
		}

		/// <summary>
		/// Gets the audience bonus for the given time.
		/// </summary>
		/// <returns>The audience bonus.</returns>
		/// <param name="time">The time.</param>
		public override AudienceBonusData GetAudienceBonus(float time)
		{
			// Multiplayer tricksets give no audience bonus, whatever the time.
			return new AudienceBonusData();
		}

		#endregion
	}
}
