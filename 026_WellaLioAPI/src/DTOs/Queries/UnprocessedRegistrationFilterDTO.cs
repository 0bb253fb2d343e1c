/*
 * Query DTO for unprocessed registrations plus its validator. The DTO flattens a filter's
 * receipt-number and date ranges into From/To pairs, and ToUnprocessedRegistrationFilter rebuilds
 * the ranges; the validator checks formats, that each range is ordered, and that receipt numbers
 * appear only for receipt registrations.
 */
using System;
using CommunityToolkit.Diagnostics;
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs.Queries;

public sealed class UnprocessedRegistrationFilterDTO
{
    public UnprocessedRegistrationFilterDTO()
    {
    }

    public UnprocessedRegistrationFilterDTO(UnprocessedRegistrationFilter filter)
    {
        Guard.IsNotNull(filter, nameof(filter));

        Type = filter.Type;
        Id = filter.Id;
        ExternalId = filter.ExternalId;
        CashRegisterCode = filter.CashRegisterCode;

        // A null range yields null for both ends.
        ReceiptNumberFrom = (uint?)filter.ReceiptNumber?.From;
        ReceiptNumberTo = (uint?)filter.ReceiptNumber?.To;
        DateFrom = filter.Date?.From;
        DateTo = filter.Date?.To;
    }

    public RegistrationType? Type { get; set; }
    public Guid? Id { get; set; }
    public string? ExternalId { get; set; }
    public string? CashRegisterCode { get; set; }
    public uint? ReceiptNumberFrom { get; set; }
    public uint? ReceiptNumberTo { get; set; }
    public DateTimeOffset? DateFrom { get; set; }
    public DateTimeOffset? DateTo { get; set; }

    public UnprocessedRegistrationFilter ToUnprocessedRegistrationFilter()
    {
        // Ranges are always created, even with both ends null, so the rebuilt filter never has a
        // null Date or ReceiptNumber even when the source filter did.
        var receiptNumberRange = new ReceiptNumberRange(ReceiptNumberFrom, ReceiptNumberTo);
        var dateRange = new DateTimeOffsetRange(DateFrom, DateTo);

        return new UnprocessedRegistrationFilter
        {
            Id = Id,
            ExternalId = ExternalId,
            Date = dateRange,
            CashRegisterCode = CashRegisterCode,
            ReceiptNumber = receiptNumberRange,
            Type = Type
        };
    }
}

public sealed class UnprocessedRegistrationFilterDTOValidator : FluentValidator<UnprocessedRegistrationFilterDTO>
{
    public static readonly UnprocessedRegistrationFilterDTOValidator Instance = new();

    public UnprocessedRegistrationFilterDTOValidator()
    {
        // Only null skips the check; an empty string still goes through ID.IsValid.
        RuleFor(m => m.ExternalId)
            .Must(ID.IsValid)
            .When(m => m.ExternalId is not null);

        RuleFor(m => m.CashRegisterCode)
            .Matches("^[0-9]{16,17}$");


        // Null passes; a set value must be at least 1, so 0 is rejected.
        RuleFor(m => m.ReceiptNumberFrom)
            .InclusiveBetween(1u, uint.MaxValue);

        RuleFor(m => m.ReceiptNumberTo)
            .InclusiveBetween(1u, uint.MaxValue);

        // Checked only when both ends are present, e.g. From=10, To=5 fails while From=10 alone
        // passes.
        RuleFor(m => m.ReceiptNumberTo)
            .GreaterThanOrEqualTo(m => m.ReceiptNumberFrom)
            .When(m => m.ReceiptNumberFrom.HasValue && m.ReceiptNumberTo.HasValue);

        RuleFor(m => m.DateTo)
            .GreaterThanOrEqualTo(m => m.DateFrom)
            .When(m => m.DateFrom.HasValue && m.DateTo.HasValue);

        // Receipt numbers must be absent when Type names any other registration type; a null Type
        // allows them.
        RuleFor(m => m.ReceiptNumberFrom)
            .Null()
            .When(m => m.Type != null && m.Type != RegistrationType.Receipt);

        RuleFor(m => m.ReceiptNumberTo)
            .Null()
            .When(m => m.Type != null && m.Type != RegistrationType.Receipt);
    }
}
