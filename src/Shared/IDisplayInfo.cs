namespace Shared
{
    /// <summary>
    /// Source of display texts, the session and progress reports.
    /// </summary>
    interface IDisplayInfo
    {
        string GetTitle();
        string GetSubtitle();
        string GetCaption();
        LectureSessionManager GetSession();
        void ReportProgress(int value);
    }
}
