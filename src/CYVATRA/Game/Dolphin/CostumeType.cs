/*
 * Four costume kinds; Outfit is the zero value and the default.
 */
namespace CYVATRA.Game.Dolphin
{
	public enum CostumeType
	{
		Outfit,
		Animal,
		TrainerFemale,
		TrainerMale
	}
}
