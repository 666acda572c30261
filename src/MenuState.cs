/// <summary>
/// Menu lifecycle states; Deactivated is 0, so it is the default value.
/// </summary>
public enum MenuState
{
    Deactivated = 0,
    Pending = 1,
    Active = 2
}
