/*
 * Shows the lamp's light mesh only while the current running level has its event show on;
 * otherwise it acts like any destructible object.
 */
using UnityEngine;

namespace CYVATRA.Tricks.World8
{
	public sealed class ChineseLamp : DestructableObject
	{
		[SerializeField]
		private GameObject lightMesh;
		
		protected override void Awake()
		{
			base.Awake();
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();

			// Without a level manager instance, the light mesh keeps whatever active state it
			// already had.
			if (LevelManagerCYVATRA.Instance != null)
			{
				bool isEventShow = LevelManagerCYVATRA.Instance.GetCurrentRunningLevel().IsEventShow;
				lightMesh.SetActive(isEventShow);
			}
		}
	}
}
