using System;
using CYVATRA.UI.Dialogues;
using UnityEngine;
using elbeRo.Localization;

namespace CYVATRA.Multiplayer.UI
{
	/// <summary>
	/// Status dialog for a pending request. It shows either a loading indicator or an OK button,
	/// plus an optional custom button such as retry.
	/// </summary>
	public class RequestStatusDialog : AbstractDialog<RequestStatusDialog>
	{
		/// <summary>
		/// The loading indicator to show the loading state of the dialog.
		/// </summary>
		[SerializeField]
		private GameObject loadingIndicator;
		/// <summary>
		/// The label to inform the user about the status.
		/// </summary>
		[SerializeField]
		private UILabel statusLabel;
		/// <summary>
		/// The custom button to indicate a second option for the user like "Retry".
		/// </summary>
		[SerializeField]
		private GameObject customButton;
		/// <summary>
		/// The label of the custom button;
		/// </summary>
		[SerializeField]
		private UILabel customButtonLabel;
		/// <summary>
		/// The custom button grid.
		/// </summary>
		[SerializeField]
		private UIGrid buttonGrid;

		/// <summary>
		/// The method to execute, when the user presses the custom button.
		/// </summary>
		private Action customButtonAction = () => {};

		#region MonoBehaviur
		protected override void OnAwake()
		{
			base.OnAwake();

			UIEventListener.Get(customButton).onClick = HandleCustomButtonClickEvent;
		}

		#endregion

		#region API

		/// <summary>
		/// Shows the dialog with the specified status message.
		/// </summary>
		/// <param name="statusLoca">Status's localized string</param>
		/// <param name="loading">If true the loading indicator will be shown</param>
		public void Show(string statusLoca, bool loading = true, Action onComplete = null) 
		{
			UpdateLabel(statusLoca);
			// ShowOkButton always hides the loading indicator, so the indicator is set afterwards
			// to keep the requested loading state.
			ShowOkButton(!loading);
			loadingIndicator.SetActive(loading);
			// The custom button and its action are reset on every Show, so a retry action from an
			// earlier request cannot fire again.
			HideCustomButton();

			ShowInternal(null, onComplete);
		}

		public override void UpdateData()
		{
		}

		/// <summary>
		/// Updates the status text with the new one.
		/// Performs an additional function after the localization has been performed on the status string.
		/// </summary>
		/// <param name="loca">New status localized string</param>
		/// <param name="onLocalized">Function that will be called with the localized string and should return the final status text</param>
		public void UpdateLabel(string loca, Func<string, string> onLocalized = null) 
		{
			string text = Localizer.Get(loca);

			if (onLocalized != null) 
			{
				text = onLocalized(text);
			}

			statusLabel.text = text;
		}

		/// <summary>
		/// Shows the custom button.
		/// </summary>
		/// <param name="loca">Button title to localize</param>
		/// <param name="action">Action to be performed, when the button was clicked</param>
		public void ShowCustomButton(string loca, Action action) 
		{
			customButtonAction = action;

			customButton.SetActive(true);
			customButtonLabel.text = Localizer.Get(loca);
			// The grid is repositioned after each visibility change, so the visible buttons are
			// laid out without gaps.
			buttonGrid.Reposition();
		}

		/// <summary>
		/// Hides the custom button.
		/// </summary>
		public void HideCustomButton() 
		{
			// A no-op action is used instead of null, so the click handler and default action can
			// call it without a null check.
			customButtonAction = () => {};

			customButton.SetActive(false);
			buttonGrid.Reposition();
		}

		/// <summary>
		/// Activates or de-activates the ok button.
		/// Hides the loading indicator.
		/// </summary>
		/// <param name="show">Show the ok button</param>
		public void ShowOkButton(bool show = true) 
		{
			loadingIndicator.SetActive(false);
			closeButton.SetActive(show);
			buttonGrid.Reposition();
		}
		#endregion

		private void HandleCustomButtonClickEvent(GameObject go) 
		{
			customButtonAction();
		}

		/// <summary>
		/// Makes only the close button clickable, when it is activeInHierarchy.
		/// </summary>
		protected override void PerformDefaultAction()
		{
			if (closeButton.activeInHierarchy) 
			{
				base.PerformDefaultAction();
			}
			else if (customButton.activeInHierarchy) 
			{
				customButtonAction();
			}
		}
	}
}
