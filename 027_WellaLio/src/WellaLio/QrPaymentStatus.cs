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
