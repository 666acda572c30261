/// <summary>
/// Four scroll directions; UIAutoScroll turns each one into a unit Vector3.
/// </summary>
public enum ScrollDirection
{
    Up = 0,
    Down = 1,
    Left = 2,
    Right = 3
}
