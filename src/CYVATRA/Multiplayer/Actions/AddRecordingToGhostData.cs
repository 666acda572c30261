/*
 * On entering its show state, this action reads a ghost data object and a trickset recording from
 * its instance parameters. It stores the recording in the ghost data's TricksetData at the
 * configured index.
 */
using elbeRo.StateMachine.Parameters;
using CYVATRA.Show;
using CYVATRA.Show.Actions;
using UnityEngine;
using UnityEngine.Events;

namespace CYVATRA.Multiplayer.Actions
{
	[AddComponentMenu("CYVATRA/Multiplayer/Add Recording to Ghost Data")]
	public class AddRecordingToGhostData : AbstractShowAction
	{
		[SerializeField]
		private InstanceParameter ghostData;

		[SerializeField]
		private InstanceParameter recording;

		[SerializeField]
		private IntParameter tricksetIndex;

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			// These are direct casts, so a parameter holding a value of another type throws
			// InvalidCastException.
			var data = (GhostData)ghostData.Value;
			var ghostRecording = (GhostTricksetRecording)recording.Value;

			data.TricksetData[tricksetIndex.Value] = ghostRecording;
		}
	}
}
