/*
 * Enumerates adapter processing stages numbered 0 to 7, from Pending through CashRegisterCode.
 */
namespace Adapters
{
    internal enum ProcessingStage
    {
        Pending = 0,
        Running = 1,
        Paused = 2,
        Completed = 3,
        GarleLiaReceiptId = 4,
        OKP = 5,
        ReceiptNumber = 6,
        CashRegisterCode = 7
    }
}
