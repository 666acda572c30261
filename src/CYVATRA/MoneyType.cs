namespace CYVATRA
{
    /// <summary>
    /// The currencies of the local player's wallet: coins are earned and spent, stars are earned
    /// in levels and unlock further levels.
    /// </summary>
    public enum MoneyType
    {
        Coin,
        Stars
    }
}
