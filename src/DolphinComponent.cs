/*
 * Base class for dolphin parts. Awake runs the cached base setup, then stores the Dolphin found
 * through GetComponentInParents. Any override of Awake must call base.Awake.
 */
using UnityEngine;
using elbeRo.General;
using elbeRo.Extensions;
using CYVATRA.Game.Dolphin;

[AddComponentMenu ("")]
public class DolphinComponent : CachedMonoBehaviour
{
	#region Properties

	/// <summary>
	/// Gets the main Dolphin.
	/// </summary>
	public Dolphin Dolphin
	{
		get;
		private set;
	}

	#endregion

	protected override void Awake()
	{
		base.Awake ();
		
		Dolphin = gameObject.GetComponentInParents<Dolphin>();
	}
}
