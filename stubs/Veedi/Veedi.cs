// Stand-in for the Veedi video-ads SDK's component: every level has a video.
using UnityEngine;

public class Veedi : MonoBehaviour
{
	protected bool isLevelAvailable(int levelId)
	{
		return true;
	}
}
