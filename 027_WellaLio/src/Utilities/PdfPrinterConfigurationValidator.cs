/*
 * Checks a PDF printer configuration DTO only for the settings that are present. A null value
 * passes, a set orientation or page size must be a defined enum member, and a set retention period
 * must be greater than zero.
 */
using FluentValidation;

using WellaLio.Configuration.DTOs;
using WellaLio.Validation;

namespace Utilities;

internal sealed class PdfPrinterConfigurationValidator : FluentValidator<ClientPrintersPdfPrinterConfigurationDTO>
{
    /// <summary>
    /// Shared instance passed to every DTO built by its parameterless constructor.
    /// </summary>
    public static PdfPrinterConfigurationValidator Instance { get; } = new();

    public PdfPrinterConfigurationValidator()
    {
        // PageOrientation
        _ = When
        (
            static _ => _.PageOrientation.HasValue,
            () => RuleFor(static _ => _.PageOrientation)
                .IsInEnum()
        );

        // PageSize
        _ = When
        (
            static _ => _.PageSize.HasValue,
            () => RuleFor(static _ => _.PageSize)
                .IsInEnum()
        );

        // RetentionDays
        _ = When
        (
            static _ => _.RetentionDays.HasValue,
            () => RuleFor(static _ => _.RetentionDays)
                .GreaterThan(0)
        );
    }
}
