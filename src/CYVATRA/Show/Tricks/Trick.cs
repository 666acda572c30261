/*
 * Empty component with no members beyond its CachedMonoBehaviour base.
 */
using UnityEngine;
using elbeRo.General;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Show/Trick")]
	public class Trick : CachedMonoBehaviour
	{
	
	}
}
