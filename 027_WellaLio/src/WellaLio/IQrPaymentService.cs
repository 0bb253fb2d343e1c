namespace WellaLio;

/// <summary>
///   A service for initiating QR payments.
/// </summary>
public interface IQrPaymentService
{
  /// <summary>
  ///   Initiates a QR payment.
  /// </summary>
  /// <remarks>
  ///   For all supported payment providers and their requirements please visit the following PDF document: <br/>
  ///   https://www.gpwebpay.cz/documents/public/16313038-87d0-48b1-be18-16caf0fe6af2/qr-specifikace
  /// </remarks>
  /// <param name="qrPaymentRequest">A QR payment request.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  ///   Task results contain the QR payment session.
  /// </returns>
  Task<IQrPaymentSession> InitiatePaymentAsync(QrPaymentRequest qrPaymentRequest, CancellationToken cancellationToken);

  /// <summary>
  ///   Renders the QR payment using the specified renderer given by an argument <paramref name="rendererName"/>.
  /// </summary>
  /// <param name="transactionId">The QR payment transaction identifier.</param>
  /// <param name="rendererName">The name of the renderer.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  Task RenderPaymentAsync(QrPaymentTransactionId transactionId, QrPaymentRendererName rendererName, CancellationToken cancellationToken);

  /// <summary>
  ///   Prints the QR payment non-delivery notice.
  /// </summary>
  /// <param name="transactionId">The QR payment transaction identifier.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  Task PrintPaymentNonDeliveryNoticeAsync(QrPaymentTransactionId transactionId, CancellationToken cancellationToken);

  /// <summary>
  ///   Finds the QR payment session.
  /// </summary>
  /// <param name="transactionId">The QR payment transaction identifier.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  ///   Task results contain the QR payment session or <c>null</c> when the QR payment session has not been found.
  /// </returns>
  Task<IQrPaymentSession?> FindPaymentSessionAsync(QrPaymentTransactionId transactionId, CancellationToken cancellationToken);

  /// <summary>
  ///   Finds the QR payment.
  /// </summary>
  /// <param name="transactionId">The QR payment transaction identifier.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  ///   Task results contain the QR payment or <c>null</c> when the QR payment has not been found.
  /// </returns>
  Task<QrPayment?> FindPaymentAsync(QrPaymentTransactionId transactionId, CancellationToken cancellationToken);
}
