namespace CYVATRA.Multiplayer
{
    public enum LeagueType : int
    {
        /// <summary>
        /// None is a placeholder shown while the real league is still loading.
        /// </summary>
        None = -1, //This league is used for loading and display until the actual one diplays
        Bronze = 0,
        Silver = 1,
        Gold = 2,
    }
}
