namespace Lib
{
    /// <summary>
    /// Horizontal placement of an item; Left is the default value.
    /// </summary>
    public enum ItemAlignment
    {
        Left,
        Center,
        Right
    }
}
