/*
 * The type of Level is the unconstrained type parameter ILevel, not an interface.
 */
namespace CYVATRA.Score
{
    public interface ILevelResult<ILevel>
    {
        ILevel Level { get; }
    }
}
