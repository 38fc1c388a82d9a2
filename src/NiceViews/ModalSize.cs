namespace NiceViews
{
    /// <summary>
    /// Preset sizes. The default value is TINY, and Flex differs in casing.
    /// </summary>
    public enum ModalSize
    {
        TINY,
        SMALL,
        MEDIUM,
        LARGE,
        FULL,
        Flex,
        CUSTOM
    }
}
