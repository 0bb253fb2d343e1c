/*
 * Builds the API-facing view of a QR payment from the domain QrPayment, plus the request and
 * render DTOs used by the QR payment endpoints. QrPaymentDTO.Create copies the scalar fields and
 * hands the merchant and each received payment to their own Create factories. It adds payment
 * links only while money is still owed and the status is not terminal. QrPaymentRequestDTO goes
 * the other way, turning request input into a domain QrPaymentRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.API.DTOs;

public class QrPaymentDTO
{
    public string TransactionId { get; set; }

    public decimal Amount { get; set; }

    public string CurrencyCode { get; set; }

    public QrPaymentMerchantDTO Merchant { get; set; }

    public string CashRegisterCode { get; set; }

    public DateTimeOffset CreatedAt { get; set; }

    public DateTimeOffset ExpiresAt { get; set; }

    public QrPaymentStatus Status { get; set; }

    public decimal PaidAmount { get; set; }

    public decimal RemainingAmount { get; set; }

    public decimal OverpaidAmount { get; set; }

    /// <summary>
    /// Payments and Links are get-only and start empty, so Create fills them with AddRange and Add
    /// instead of assigning new lists.
    /// </summary>
    public List<QrPaymentEntryDTO> Payments { get; } = new();

    public List<QrPaymentLinkDTO> Links { get; } = new();

    /// <summary>
    /// The status comes in as an argument rather than from qrPayment, and together with
    /// RemainingAmount it decides whether any links are produced.
    /// </summary>
    public static QrPaymentDTO Create(QrPayment qrPayment, QrPaymentStatus status)
    {
        if (qrPayment is null)
        {
            throw new ArgumentNullException(nameof(qrPayment));
        }

        var result = new QrPaymentDTO
        {
            TransactionId = qrPayment.TransactionId,
            Amount = qrPayment.Amount,
            CurrencyCode = qrPayment.CurrencyCode.ToString(),
            Merchant = QrPaymentMerchantDTO.Create(qrPayment.Merchant),
            CashRegisterCode = qrPayment.CashRegisterCode,
            CreatedAt = qrPayment.CreatedAt,
            ExpiresAt = qrPayment.ExpiresAt,
            Status = status,
            OverpaidAmount = qrPayment.OverpaidAmount,
            PaidAmount = qrPayment.PaidAmount,
            RemainingAmount = qrPayment.RemainingAmount,
        };

        // The method group maps each domain entry through QrPaymentEntryDTO.Create, and AddRange
        // enumerates the sequence once, here.
        var payments = qrPayment.Payments.Select(QrPaymentEntryDTO.Create);
        result.Payments.AddRange(payments);

        // Links are offered only while something is still unpaid and the status is not terminal;
        // for example, a RemainingAmount of 0 or a terminal status leaves Links empty.
        if (qrPayment.RemainingAmount > (Amount)decimal.Zero && status.IsTerminal() is false)
        {
            // Adds one link for each scheme that GetAll returns, with each URL built by the
            // payment itself for that scheme.
            foreach (var scheme in QrPaymentLinkScheme.GetAll())
            {
                var link = new QrPaymentLinkDTO
                {
                    Provider = scheme.Provider,
                    Version = scheme.Version,
                    Url = qrPayment.CreatePaymentLink(scheme).ToString(),
                };
                result.Links.Add(link);
            }
        }

        return result;
    }
}

public class QrPaymentEntryDTO
{
    public decimal Amount { get; set; }

    public DateTimeOffset ReceivedAt { get; set; }

    public static QrPaymentEntryDTO Create(QrPaymentEntry entry)
    {
        return new QrPaymentEntryDTO
        {
            Amount = entry.Amount,
            ReceivedAt = entry.ReceivedAt,
        };
    }
}

public class QrPaymentLinkDTO
{
    public QrPaymentLinkSchemeProvider Provider { get; set; }

    public string Version { get; set; }

    public string Url { get; set; }
}

public class QrPaymentMerchantDTO
{
    public string Iban { get; set; }

    public string Name { get; set; }

    public static QrPaymentMerchantDTO Create(QrPaymentMerchant merchant)
    {
        return new QrPaymentMerchantDTO
        {
            Iban = merchant.Iban,
            Name = merchant.Name,
        };
    }
}

public class QrPaymentRenderRequestDTO
{
    public QrPaymentRendererName RendererName { get; set; }
}

public class QrPaymentRequestDTO
{
    public string CashRegisterCode { get; set; }

    public decimal Amount { get; set; }

    public string Comment { get; set; }

    public string RecipientMessage { get; set; }

    public QrPaymentRequest ToQrPaymentRequest()
    {
        return new QrPaymentRequest(
            cashRegisterCode: CashRegisterCode,
            amount: Amount,
            comment: Comment,
            recipientMessage: RecipientMessage);
    }
}
