/*
 * Serializable per-platform flags for iOS and android, both default false.
 */
using System;
using CYVATRA.Ads;
using UnityEngine;

namespace CYVATRA.GameLogic
{
	[Serializable]
	public struct FeatureSwitch
	{
		public bool iOS;
		public bool android;
	}
}
