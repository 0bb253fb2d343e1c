namespace WellaLio.Storage.Indexing.Domain
{
    /// <summary>
    /// Controls whether the validator halts at the first problem or collects all of them.
    /// </summary>
    internal sealed class InsertBatchValidatorOptions
    {
        public bool StopOnFirstIssue { get; set; }
    }
}
