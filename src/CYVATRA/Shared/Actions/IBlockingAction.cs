/*
 * An action that reports, through IsFinished, whether it has completed.
 */
namespace CYVATRA.Shared.Actions
{
    public interface IBlockingAction
    {
        bool IsFinished { get; }
    }
}
