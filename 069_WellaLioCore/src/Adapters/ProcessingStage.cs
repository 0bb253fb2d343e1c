namespace Adapters
{
    /// <summary>
    /// The numbers are given explicitly, so keep them when adding stages.
    /// </summary>
    internal enum ProcessingStage
    {
        Pending = 0,
        Running = 1,
        Paused = 2,
        Completed = 3,
        GarleLiaReceiptId,
        OKP,
        ReceiptNumber,
        CashRegisterCode
    }
}
