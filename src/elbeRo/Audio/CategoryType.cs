/*
 * Audio categories Sfx, Music and Custom; Sfx is the zero default.
 */
using UnityEngine;

namespace elbeRo.Audio
{
	public enum CategoryType
	{
		Sfx,
		Music,
		Custom
	}
}
