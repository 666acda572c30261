using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.UI;

/// <summary>
/// An item in a UIGridExtended: its place in the grid's Items (-1 when in none) and the grid.
/// UpdateData refreshes what it shows.
/// </summary>
public class UIGridItem : UIBase
{
	public int Index { get; set; } = -1;

	public CYVATRA.Legacy.UIGridExtended Grid { get; set; }

	public virtual void UpdateData()
	{
	}
}
