/*
 * Defines levels with an id, an unlock state and a visibility state, generic controllers that hold
 * a show runtime, and the kinds of show.
 */
namespace CYVATRA.Level
{
    public interface ILevel
    {
        int LevelId { get; }

        bool IsUnlocked { get; set; }
        bool IsVisible { get; }
    }

    public interface ILevelController<T> where T : ILevel
    {
        T Level { get; }
        CYVATRA.Show.ShowRuntime CurrentShowRuntime { get; set; }
    }

    public enum ShowType
    {
        RegularShow,
        EventShow
    }
}
