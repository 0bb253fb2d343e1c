namespace WellaLio;

public enum QrPaymentStatus
{
    Completed,
    Error,
    Expired,
    Overpaid,
    Paid,
    PartiallyPaid,
    Pending,
}

public static class QrPaymentStatusExtensions
{
    /// <summary>
    /// A paid, overpaid, expired, completed or failed payment takes no more payments.
    /// </summary>
    public static bool IsTerminal(this QrPaymentStatus status) => status is not (QrPaymentStatus.Pending or QrPaymentStatus.PartiallyPaid);
}
