/*
 * Declares a UIGridItem subclass that adds no fields or behaviour of its own.
 */
using UnityEngine;

[AddComponentMenu("CYVATRA/UI/UI Empty Filler Item")]
public class UIEmptyFillerItem : UIGridItem 
{
	public UIEmptyFillerItem() 
	{

	}
}
