using System;
using CYVATRA.UI.Dialogues;
using UnityEngine;

namespace CYVATRA.LevelEditor.UI.Dialogues
{
	/// <summary>
	/// Shown when a test run of an editor level ends: play it again, go back to editing, or share it.
	/// The dialog hides, then the chosen callback runs.
	/// </summary>
	[AddComponentMenu("CYVATRA/LevelEditor/UI/Dialogues/Test Mode Finished Dialogue")]
	public sealed class TestModeFinishedDialogue : AbstractDialog<TestModeFinishedDialogue>
	{
		[Header("Buttons")]
		[SerializeField]
		private GameObject playAgainButton;

		[SerializeField]
		private GameObject editButton;

		[SerializeField]
		private GameObject shareButton;

		private Action onPlayAgain;
		private Action onEdit;
		private Action onShare;

		public override bool UseBackButton { get { return false; } }

		protected override void OnAwake()
		{
			base.OnAwake();

			if (playAgainButton)
			{
				UIEventListener.Get(playAgainButton).onClick = go => Choose(onPlayAgain);
			}
			if (editButton)
			{
				UIEventListener.Get(editButton).onClick = go => Choose(onEdit);
			}
			if (shareButton)
			{
				UIEventListener.Get(shareButton).onClick = go => Choose(onShare);
			}
		}

		public void Show(Action playAgain, Action edit, Action share)
		{
			onPlayAgain = playAgain;
			onEdit = edit;
			onShare = share;
			ShowInternal();
		}

		public override void UpdateData()
		{
		}

		private void Choose(Action choice)
		{
			Hide(choice);
		}
	}
}
