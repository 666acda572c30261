/*
 * Lists the power-up kinds, with DoubleJump fixed at 0 and Parachute at 1.
 */
namespace CYVATRA.PowerUp
{
    public enum PowerUp
    {
        DoubleJump = 0,
        Parachute = 1
    }
}
