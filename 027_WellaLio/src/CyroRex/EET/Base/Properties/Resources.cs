namespace CyroRex.EET.Base.Properties
{
    /// <summary>
    /// The resource strings the request indexer reads (their resource file is not shipped).
    /// </summary>
    internal static class Resources
    {
        internal static string T_RequestIndexerTransactionHasAlreadyBeenCommitted => "The request indexer transaction has already been committed.";
    }
}
