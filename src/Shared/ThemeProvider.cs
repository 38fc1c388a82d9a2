namespace Shared
{
    /// <summary>
    /// Hands out the validator of a plain required field (ExamScreen's username, ArchiveImporter's centre id).
    /// ezn() and GetAccentColor() are the two names it is called by.
    /// </summary>
    static class ThemeProvider
    {
        const string FieldName = "value";

        public static ColorScheme ezn()
        {
            return ColorScheme.createDefaultValidator(FieldName, false);
        }

        public static ColorScheme GetAccentColor()
        {
            return ezn();
        }
    }
}
