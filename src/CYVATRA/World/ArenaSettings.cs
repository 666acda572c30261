/*
 * A serializable bundle of per-arena data: the arena prefab, its show type, its music and a
 * background sprite, edited in the Unity inspector as one value.
 */
using UnityEngine;

using CYVATRA.Level;

using elbeRo.Legacy.NGUIExtensions.Base;
using elbeRo.Audio;

using System;

namespace CYVATRA.World
{
	[Serializable]
	public struct ArenaSettings
	{
		public GameObject		arenaPrefab;
		public ShowType			type;
		public AudioObject		music;
		public SerializedSprite	backgroundSprite;
	}
}
