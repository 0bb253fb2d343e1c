using System;

namespace WellaLio;

/// <summary>
/// A QR payment could not be served.
/// </summary>
public class QrPaymentException : Exception
{
    public QrPaymentException(string message) : base(message)
    { }

    public QrPaymentException(string message, Exception innerException) : base(message, innerException)
    { }
}

/// <summary>
/// The payment provider refused or failed to create the payment.
/// </summary>
public class QrPaymentInitializationException : QrPaymentException
{
    public QrPaymentInitializationException(string message) : base(message)
    { }

    public QrPaymentInitializationException(string message, Exception innerException) : base(message, innerException)
    { }
}

/// <summary>
/// The payment provider knows no such payment.
/// </summary>
public class QrPaymentNotFoundException : QrPaymentException
{
    public QrPaymentNotFoundException(string message) : base(message)
    { }
}
