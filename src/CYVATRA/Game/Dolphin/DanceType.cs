/*
 * Twenty-two dance values numbered 0 to 21 in declaration order, so inserting one shifts every
 * later number.
 */
namespace CYVATRA.Game.Dolphin
{
	public enum DanceType
	{
		WalkWater,
		Backflip,
		DoubleBackflip,
		ScrewDriver,
		DoubleScrewDriver,
		FrontFlip,
		Balance,
		TheBomb,
		Juggle,
		Heading,
		Rocket,
		JugglePin,
		CatchFish,
		SprayWater,
		HulaHoop,
		CatchHat,
		CatchBanana,
		BurningRing,
		HandStand,
		TrainerJump,
		Fireworks,
		BalanceTrainer
	}
}
