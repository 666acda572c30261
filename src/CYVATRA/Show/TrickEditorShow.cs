/*
 * Declares an empty component whose behaviour all comes from its singleton base class.
 */
namespace CYVATRA.Show {
    public class TrickEditorShow : elbeRo.Singleton.WeakMonoBehaviourSingleton<TrickEditorShow> {
    }
}
