using CYVATRA.Game.Costumes;

/// <summary>
/// A grid item that shows a limited-time costume offer.
/// </summary>
public class UILimitedItem : UIGridItem
{
	public CostumeItem DolphinCostume { get; set; }
}
