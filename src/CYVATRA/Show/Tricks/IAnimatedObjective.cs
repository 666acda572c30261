/*
 * An objective that reports, through IsReady, whether it is ready.
 */
namespace CYVATRA.Show.Tricks
{
    public interface IAnimatedObjective
    {
        bool IsReady { get; }
    }
}
