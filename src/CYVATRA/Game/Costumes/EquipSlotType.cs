/*
 * Seven equip slot values, with Head first at zero and Other last.
 */
namespace CYVATRA.Game.Costumes
{
	public enum EquipSlotType
	{
		Head,
		Body,
		Fin,
		Neck,
		Glasses,
		Beard,
		Other
	}
}
