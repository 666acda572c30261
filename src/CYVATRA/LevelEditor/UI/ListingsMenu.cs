using CYVATRA.UI.Menu;
using UnityEngine;

namespace CYVATRA.LevelEditor.UI
{
	/// <summary>
	/// A level-editor menu of level listings (my levels, latest, top rated, load by id): each time it
	/// opens, its grids fill again (UIGridExtended.OnEnable).
	/// </summary>
	[AddComponentMenu("CYVATRA/LevelEditor/UI/Listings Menu")]
	public class ListingsMenu : UIMDSMenu
	{
	}
}
