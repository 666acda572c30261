/*
 * Wraps the match result that UploadMatchResultRequest serializes into its Result field.
 */
using CYVATRA.Multiplayer.ViewModels;

namespace CYVATRA.Multiplayer.Requests.Descriptions
{
	public class UploadMatchResultRequestDescription
	{
		public MatchResultData Result { get; set; }

		public UploadMatchResultRequestDescription() { }
	}
}
