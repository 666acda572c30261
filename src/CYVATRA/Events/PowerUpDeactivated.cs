/*
 * Power-up event that adds no data to the PowerUp reference it inherits.
 */
namespace CYVATRA.Events
{
    public sealed class PowerUpDeactivated : PowerUpEvent
    {
    }
}
