using UnityEngine;

namespace elbeRo.Platform.Social
{
	/// <summary>
	/// Settings a social platform (achievements, leaderboards) is initialized with.
	/// </summary>
	public class SocialSettings : ScriptableObject
	{
	}
}
