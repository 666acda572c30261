/*
 * Three equip categories; Hat is the zero value and the default.
 */
namespace CYVATRA.Game.Costumes
{
	public enum EquipCategory
	{
		Hat,
		Trail,
		Fun
	}
}
