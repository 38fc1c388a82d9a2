namespace App.Background
{
    /// <summary>
    /// The outcome of a job run in the background: whether it succeeded, a message and its result.
    /// </summary>
    class JobResult
    {
        private bool success;
        private object result;

        public JobResult(bool success, string message, object result)
        {
            this.success = success;
            this.result = result;
        }

        public bool IsSuccess()
        {
            return success;
        }

        public object GetResult()
        {
            return result;
        }
    }

    /// <summary>
    /// The outcome of a request to the exam server (ApiClient).
    /// </summary>
    class OperationResult : JobResult
    {
        public OperationResult(bool success, string message, object result) : base(success, message, result)
        {
        }
    }
}
