namespace CYVATRA.UI.Dialogues {

	/// Copyright Dialogue.
	public sealed class CopyrightDialogue : AbstractDialog<CopyrightDialogue> {
		
		#region Attributes
		#pragma warning disable 649
		
		[UnityEngine.SerializeField]
		[elbeRo.AssetVerifier.Attributes.VerifyNotNull]
		private UnityEngine.GameObject termsOfUseButton;
		
		[UnityEngine.SerializeField]
		[elbeRo.AssetVerifier.Attributes.VerifyNotNull]
		private UnityEngine.GameObject privacyPolicyButton;

		[UnityEngine.SerializeField]
		[elbeRo.AssetVerifier.Attributes.VerifyNotNull]
		private UnityEngine.GameObject parentsButton;

		[UnityEngine.SerializeField]
		[elbeRo.AssetVerifier.Attributes.VerifyNotNull]
		private UILabel versionLabel;

		/// <summary>
		/// Localization key for the version line; every "[x]" in its text is replaced by the bundle
		/// version.
		/// </summary>
		[UnityEngine.SerializeField]
		private string softwareVersionLocaID;

		[UnityEngine.SerializeField]
		private string unityCopyrightLocaID;

		[UnityEngine.SerializeField]
		[UnityEngine.TextArea(1, 1)]
		private string privacyPolicyURL;

		[UnityEngine.SerializeField]
		[UnityEngine.TextArea(1, 1)]
		private string termsOfUseURL;

		[UnityEngine.SerializeField]
		[UnityEngine.TextArea(1, 1)]
		private string parentsURL;
		#pragma warning restore 649
		#endregion

		#region Methods
		/// Show this instance.
		public void Show() {
			this.ShowInternal(null, null);
		}

		/// Updates the data.
		public override void UpdateData() {
			// Assigning with "=" replaces any earlier handler, so repeated UpdateData calls do not
			// stack handlers.
			UIEventListener.Get(this.termsOfUseButton).onClick = HandleTermsOfUseButtonClickedEvent;
			UIEventListener.Get(this.privacyPolicyButton).onClick = HandlePrivacyPolicyButtonClickedEvent;
			UIEventListener.Get(this.parentsButton).onClick = HandleParentsButtonClickedEvent;

			string unityVersion = elbeRo.Platform.RuntimePlayerSettings.BundleVersion;
			string unity = elbeRo.Localization.Localizer.Get(this.unityCopyrightLocaID, null);
			string version = elbeRo.Localization.Localizer.Get(this.softwareVersionLocaID, null).Replace("[x]", unityVersion) + "\n" + unity;
			this.versionLabel.text = version;
		}
		#endregion
		
		#region Event
		/// <summary>
		/// Terms of use button clicked event.
		/// </summary>
		/// <param name="go">Go.</param>
		private void HandleTermsOfUseButtonClickedEvent(UnityEngine.GameObject go) {
			// The clicked object is ignored; the URL comes from the serialized field.
			UnityEngine.Application.OpenURL(termsOfUseURL);
		}
		
		/// <summary>
		/// Privacy policy button clicked event.
		/// </summary>
		/// <param name="go">Go.</param>
		private void HandlePrivacyPolicyButtonClickedEvent(UnityEngine.GameObject go) {
			UnityEngine.Application.OpenURL(privacyPolicyURL);
		}

		/// <summary>
		/// Parents button clicked event.
		/// </summary>
		/// <param name="go">Go.</param>
		private void HandleParentsButtonClickedEvent(UnityEngine.GameObject go) {
			UnityEngine.Application.OpenURL(parentsURL);
		}
		#endregion
	}
}
