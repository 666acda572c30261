/*
 * Show asset that acts as the state machine controller. It exposes a serialized GUID string id for
 * IIdAsset lookups, combo count and score limits, and its root graph viewed as a ShowStateMachine.
 */
namespace CYVATRA.Show
{
	using UnityEngine;

	using elbeRo.AssetVerifier.Attributes;
	using elbeRo.Attributes;
	using elbeRo.Database;
	using elbeRo.StateMachine;

	/// <summary>
	/// Runtime controller for a <see cref="SerializedStateMachine"/> asset.
	/// </summary>
	public class ShowSettings : StateMachineController, IIdAsset
	{
		public static readonly string InvalidId = "";

		[SerializeField]
		private int maxComboCount;

        [SerializeField]
        private int maxComboScore;

		/// <summary>
		/// The Guid and VerifyNotNullOrEmpty attributes mark this string as the asset's identifier,
		/// which must be filled in.
		/// </summary>
		[SerializeField]
		[Guid]
		[VerifyNotNullOrEmpty]
		private string id = InvalidId;

        public override string Id
        {
            get { return id; }
        }

		public int MaxComboCount
		{
			get { return maxComboCount; }
		}

        public int MaxComboScore
        {
            get { return maxComboScore; }
        }

        /// <summary>
        /// Uses an as cast, so this is null when the root graph is not a ShowStateMachine.
        /// </summary>
        public ShowStateMachine ShowStateMachine
		{
			get { return rootGraph as ShowStateMachine; }
		}
	}
}
