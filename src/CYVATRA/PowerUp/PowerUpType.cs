/*
 * Three power-up values; DoubleJump is zero and the default.
 */
namespace CYVATRA.PowerUp
{
	public enum PowerUpType
	{
		DoubleJump,
		Parachute,
		DealDoubleJumpAndParachute
	}
}
