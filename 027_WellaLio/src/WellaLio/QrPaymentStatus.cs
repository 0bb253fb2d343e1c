namespace WellaLio;

internal enum QrPaymentStatus
{
    Completed,
    Error,
    Expired,
    Overpaid,
    Paid,
    PartiallyPaid,
    Pending,
}
