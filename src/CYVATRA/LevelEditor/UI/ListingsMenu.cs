using CYVATRA.Legacy;
using CYVATRA.UI.Menu;
using UnityEngine;

namespace CYVATRA.LevelEditor.UI
{
	/// <summary>
	/// A level-editor menu of level listings (my levels, latest, top rated, load by id): each time it
	/// opens, its grids fill again.
	/// </summary>
	[AddComponentMenu("CYVATRA/LevelEditor/UI/Listings Menu")]
	public class ListingsMenu : UIMDSMenu
	{
		protected override void OnActivate()
		{
			base.OnActivate();

			UIGridExtended[] grids = GetComponentsInChildren<UIGridExtended>();
			for (int i = 0; i < grids.Length; i++)
			{
				grids[i].FillGrid();
			}
		}
	}
}
