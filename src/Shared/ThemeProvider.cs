namespace Shared
{
    /// <summary>
    /// Hands out the validator of a plain required field (ExamScreen's username, ArchiveImporter's centre id).
    /// ezn() is the username's, GetAccentColor() the centre id's; each message names its field.
    /// </summary>
    static class ThemeProvider
    {
        public static ColorScheme UsernameValidator()
        {
            return ColorScheme.createDefaultValidator(App.Strings.StringTable.GetCachedString885().ToLower(), false);
        }

        public static ColorScheme CentreIdValidator()
        {
            return ColorScheme.createDefaultValidator(UiText.CentreIdLabel.ToLower(), false);
        }
    }
}
