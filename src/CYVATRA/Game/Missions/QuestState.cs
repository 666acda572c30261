/*
 * Quest states; NoQuest is zero, followed by InProgress, Successful and Failed.
 */
namespace CYVATRA.Game.Missions
{
	public enum QuestState
	{
		NoQuest,
		InProgress,
		Successful,
		Failed
	}
}
