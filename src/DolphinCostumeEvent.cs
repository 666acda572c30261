/// <summary>
/// Pooled events that carry a dolphin costume and differ only by subclass; returning one to the
/// pool drops its costume.
/// </summary>
public class CostumeEvent : GameEvent
{
	public DolphinCostume Costume { get; set; }

	public override void OnReturnedToPool ()
	{
		base.OnReturnedToPool ();
		this.Costume = null;
	}
}

public class SetCostumeEvent : CostumeEvent
{
	
}

public class BoughtCostumeEvent : CostumeEvent
{
	
}

public class SoldCostumeEvent : CostumeEvent
{
	
}
