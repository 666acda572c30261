namespace CYVATRA.GameLogic
{
    /// <summary>
    /// Marks a settings asset.
    /// </summary>
    public interface ISettings
    {
    }
}
