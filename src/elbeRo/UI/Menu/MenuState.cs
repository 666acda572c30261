/*
 * Two menu enums: the kinds of deactivation, and a four-state activation lifecycle that includes
 * pending phases.
 */
namespace elbeRo.UI.Menu
{
    public enum MenuDeactivationType
    {
        None,
        Deactivate,
        Hide
    }

    public enum MenuState
    {
        Deactivated,
        PendingDeactivation,
        Active,
        PendingActivation
    }
}
