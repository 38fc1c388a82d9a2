namespace App.Background
{
    internal class ConnectionCheck
    {
        private static ConnectionCheck instance;
        public bool CanConnect() { return ExamState.GetInstance().CanConnect(); }

        public bool CanSync() { return ExamState.GetInstance().CanSync(); }

        public bool CanCapture() { return ExamState.GetInstance().CanCapture(); }

        public static ConnectionCheck GetInstance()
        {
            if (instance == null) instance = new ConnectionCheck();
            return instance;
        }
    }
}
