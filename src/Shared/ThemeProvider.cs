namespace Shared
{
    /// <summary>
    /// Hands out the validator of a plain required field (ExamScreen's username, ArchiveImporter's centre id).
    /// UsernameValidator() is the username's, CentreIdValidator() the centre id's; each message names its field.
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
