namespace WellaLio;

/// <summary>
///   Represents a QR payment session.
/// </summary>
public interface IQrPaymentSession
{
  /// <summary>
  ///   Occurs when any payment property has changed.
  /// </summary>
  event EventHandler Updated;

  /// <summary>
  ///   Gets the payment.
  /// </summary>
  QrPayment Payment { get; }

  /// <summary>
  ///   Gets the current payment status.
  /// </summary>
  QrPaymentStatus PaymentStatus { get; }

  /// <summary>
  ///   Gets the <see cref="System.Threading.Tasks.Task"/> instance.
  ///   An task completes successfully when the payment has either been picked by the user and paid (see <see cref="QrPaymentStatus.Completed"/>)
  ///   or when an error has occurred (<see cref="QrPaymentStatus.Error"/>).
  /// </summary>
  Task<QrPayment> Completion { get; }
}
