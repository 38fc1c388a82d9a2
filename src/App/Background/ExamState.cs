using App.CaptureCrypto;
using Shared;

namespace App.Background
{
    /// <summary>
    /// What the online test can do now: reach the exam server (its last reply came), sync progress to it
    /// (reachable while a test is being sat) and take webcam snapshots (a camera is there).
    /// </summary>
    class ExamState
    {
        static ExamState instance;

        public static ExamState GetInstance()
        {
            if (instance == null)
            {
                instance = new ExamState();
            }
            return instance;
        }

        public bool CanConnect()
        {
            return ClientSettings.IsOnline;
        }

        public bool CanSync()
        {
            return CanConnect() && ClientSettings.IsAdmin;
        }

        public bool CanCapture()
        {
            return WebcamCapture.GetInstance(true).HasDevices();
        }
    }
}
