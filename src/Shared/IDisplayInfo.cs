namespace Shared
{
    interface IDisplayInfo
    {
        string GetTitle();
        string GetSubtitle();
        string GetCaption();
        LectureSessionManager GetLayout();
        void ReportProgress(int value);
    }
}
