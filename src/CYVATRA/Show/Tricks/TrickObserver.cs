/*
 * Totals how far this rigidbody has rotated while its Buoyancy submerged value is below 0.5. The
 * total is cleared in the water and once its x part reaches 270 degrees, and the component
 * switches itself off unless the HasFlipControls preference is non-zero.
 */
using UnityEngine;
using elbeRo.Attributes;
using elbeRo.General;

using elbeRo;
using elbeRo.Input;
using CYVATRA.Physics;

namespace CYVATRA.Show.Tricks
{
	[RequireComponent(typeof(Buoyancy))]
	[AddComponentMenu("CYVATRA/Show/TrickObserver")]
	public sealed class TrickObserver : CachedMonoBehaviour
	{
		private Buoyancy buoyancy;
		private Vector3 angles, lastAngles;
		
		void Start()
		{
			buoyancy = GetComponent<Buoyancy>();			
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			
			//if flipping not enabled, disable
			if(PlayerPrefs.GetInt("HasFlipControls", 0) == 0)
			{
				enabled = false;
			}
		}
		
		void FixedUpdate()
		{
			if (buoyancy.submerged < 0.5f)
			{
				// eulerAngles wrap at 360, so a step from 359 to 1 adds -358 to the total.
				angles += GetComponent<Rigidbody>().rotation.eulerAngles - lastAngles;
				lastAngles = GetComponent<Rigidbody>().rotation.eulerAngles;
				if(Mathf.Abs(angles.x) >= 360 - 90)
				{
					angles = Vector3.zero;
				}
			}
			else
			{
				lastAngles = GetComponent<Rigidbody>().rotation.eulerAngles;
				angles = Vector3.zero;
			}
		}
	}
}
