/*
 * Holds Swashbuckle example providers for the QR payment endpoints, grouped as nested classes
 * inside a class with no members of its own. Two providers build a QrPayment from the same
 * literals and convert it with QrPaymentDTO.Create: one pending, one with a full payment entry
 * recorded. The other two build problem-details bodies from the exceptions they describe.
 * Timestamps come from the current UTC clock on each call, so the payment samples differ between
 * renderings.
 */
using System;
using System.Net.Http;
using System.Net.Mime;
using CommunityToolkit.Diagnostics;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using WellaLio.API.DTOs;
using WellaLio.API.DTOs.ProblemDetails;
using Swashbuckle.AspNetCore.Annotations;
using Swashbuckle.AspNetCore.Filters;

namespace WellaLio.API.Controllers.Examples;

internal sealed class PaymentsControllerExamples
{
    /// <summary>
    /// Vráti vzor pre <see cref="StatusCodes.Status201Created"/> odpoveď metódy HTTP POST.
    /// </summary>
    [PublicAPI]
    internal sealed class CreatedQrPaymentExample : IExamplesProvider<QrPaymentDTO>
    {
        /// <inheritdoc cref="IExamplesProvider{T}.GetExamples"/>
        public QrPaymentDTO GetExamples()
        {
            // The clock is read once so createdAt and expiresAt share one base. Expiry is two
            // minutes later; for example, created at 12:00:00 means it expires at 12:02:00.
            var now = DateTimeOffset.UtcNow;

            // recipientMessage gets its parameter type's default, and payments is passed as null,
            // so no payment entries are supplied at construction.
            var payment = new QrPayment(
                transactionId: "QR-618300cdd6d64580bad8353dc2a394c5",
                amount: 19.99M,
                currencyCode: QrPaymentCurrencyCode.EUR,
                merchant: new QrPaymentMerchant(
                    Iban: "SK4811000000002944116480",
                    Name: "Merchant Name, sro"
                ),
                cashRegisterCode: "88812345678900001",
                createdAt: now,
                expiresAt: now.AddMinutes(2),
                recipientMessage: default,
                payments: null);

            // The status is passed in explicitly as Pending rather than derived from the payment.
            return QrPaymentDTO.Create(payment, QrPaymentStatus.Pending);
        }
    }
    
    /// <summary>
    /// Vráti vzor pre <see cref="StatusCodes.Status201Created"/> odpoveď metódy HTTP POST.
    /// </summary>
    [PublicAPI]
    internal sealed class SettledQrPaymentExample : IExamplesProvider<QrPaymentDTO>
    {
        /// <inheritdoc cref="IExamplesProvider{T}.GetExamples"/>
        public QrPaymentDTO GetExamples()
        {
            var now = DateTimeOffset.UtcNow;

            var payment = new QrPayment(
                transactionId: "QR-618300cdd6d64580bad8353dc2a394c5",
                amount: 19.99M,
                currencyCode: QrPaymentCurrencyCode.EUR,
                merchant: new QrPaymentMerchant(
                    Iban: "SK4811000000002944116480",
                    Name: "Merchant Name, sro"
                ),
                cashRegisterCode: "88812345678900001",
                createdAt: now,
                expiresAt: now.AddMinutes(2),
                recipientMessage: default,
                payments: null);

            // The entry covers the full Amount and is received 30 seconds after creation, inside
            // the two-minute window. For example, created at 12:00:00, received at 12:00:30,
            // expiring at 12:02:00.
            var qrPaymentResult = new QrPaymentEntry(
                Amount: payment.Amount,
                ReceivedAt: payment.CreatedAt.AddSeconds(30)
            );

            // Reassigning the variable makes the QrPayment returned by AddPayment the one passed
            // to Create.
            payment = payment.AddPayment(qrPaymentResult);

            // Paid is stated explicitly here to match the full-amount entry recorded above.
            return QrPaymentDTO.Create(payment, QrPaymentStatus.Paid);
        }
    }

    /// <summary>
    /// Vráti vzor pre <see cref="StatusCodes.Status400BadRequest"/> odpoveď metódy HTTP POST.
    /// </summary>
    [PublicAPI]
    internal sealed class QrPaymentInitializationProblemDetailsExExample : IExamplesProvider<QrPaymentInitializationProblemDetails>
    {
        /// <inheritdoc cref="IExamplesProvider{T}.GetExamples"/>
        public QrPaymentInitializationProblemDetails GetExamples()
        {
            var exception = new QrPaymentInitializationException(
                "Nepodarilo sa nadviazať sieťové spojenie so službou okamžitých platieb.");

            // The body is produced from the exception by the problem-details constructor, so its
            // fields follow how that type maps an exception. The message is Slovak text about a
            // failed network connection to the instant payment service.
            return new QrPaymentInitializationProblemDetails(exception);
        }
    }

    /// <summary>
    /// Vráti vzor pre <see cref="StatusCodes.Status404NotFound"/> odpoveď metódy HTTP GET.
    /// </summary>
    [PublicAPI]
    internal sealed class QrPaymentNotFoundProblemDetailsExExample : IExamplesProvider<QrPaymentNotFoundProblemDetails>
    {
        /// <inheritdoc cref="IExamplesProvider{T}.GetExamples"/>
        public QrPaymentNotFoundProblemDetails GetExamples()
        {
            // The not-found exception takes a transaction id. Here it is the same id used in the
            // payment samples, so all the samples refer to one transaction.
            var exception = new QrPaymentNotFoundException("QR-618300cdd6d64580bad8353dc2a394c5");

            return new QrPaymentNotFoundProblemDetails(exception);
        }
    }
}
