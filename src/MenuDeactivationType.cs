/// <summary>
/// Names the ways a menu is taken down: None, Deactivate, Hide.
/// </summary>
public enum MenuDeactivationType
{
    None = 0,
    Deactivate = 1,
    Hide = 2
}
