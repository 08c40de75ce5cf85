/// <summary>
/// How a menu screen arranges its entries.
/// </summary>
public enum MenuLayout
{
    /// <summary>
    /// List entries are repositioned every draw. Tiled keeps the positions the screen sets.
    /// </summary>
    List = 0,
    Tiled = 1,
}
