/*
 * Carries the PDF printer settings a client supplies, each nullable so that an unset value can
 * later fall back to a default. It is built empty, copied from another DTO, or filled from a
 * PdfPrinterConfiguration. ToPdfPrinterConfiguration checks it against the shared validator and
 * then turns it back into a configuration, with defaults for every null.
 */
using System;

using WellaLio.Validation;

using Utilities;

namespace WellaLio.Configuration.DTOs;

public sealed class ClientPrintersPdfPrinterConfigurationDTO : ValidatableObject, IDeepCloneable<ClientPrintersPdfPrinterConfigurationDTO>
{
    #region Lifecycle

    public ClientPrintersPdfPrinterConfigurationDTO()
        : base(PdfPrinterConfigurationValidator.Instance)
    {
    }

    /// <summary>
    /// Copies the four values directly. They are nullable value types or an immutable string, so
    /// the copy shares no mutable state with the source, which DeepClone relies on.
    /// </summary>
    public ClientPrintersPdfPrinterConfigurationDTO(ClientPrintersPdfPrinterConfigurationDTO dto)
        : base(dto)
    {
        if (dto == null) {
            throw new ArgumentNullException(nameof(dto));
        }

        PageOrientation = dto.PageOrientation;
        PageSize = dto.PageSize;
        OutputDirectory = dto.OutputDirectory;
        RetentionDays = dto.RetentionDays;
    }

    public ClientPrintersPdfPrinterConfigurationDTO(PdfPrinterConfiguration configuration)
        : this()
    {
        if (configuration == null) {
            throw new ArgumentNullException(nameof(configuration));
        }

        PageOrientation = configuration.PageOrientation;
        PageSize = configuration.PageSize;
        OutputDirectory = configuration.OutputDirectory;
        RetentionDays = configuration.RetentionDays;
    }

    #endregion

    #region Public

    #region Properties

    public PdfPageOrientation? PageOrientation { get; set; }

    public PdfPageSize? PageSize { get; set; }

    public string? OutputDirectory { get; set; }

    public double? RetentionDays { get; set; }

    #endregion

    #endregion
    #region Internal

    #region Methods

    /// <summary>
    /// EnsureValidity is called before anything is built, so the validator's rules, such as
    /// rejecting a retention of 0 days, apply to the raw nullable values rather than to the
    /// defaulted ones. Example: with PageSize set and RetentionDays null, the result keeps the
    /// given page size and takes DefaultRetentionDays.
    /// </summary>
    internal PdfPrinterConfiguration ToPdfPrinterConfiguration()
    {
        EnsureValidity();

        var configuration = new PdfPrinterConfiguration();

        configuration.PageOrientation = PageOrientation ?? PdfPrinterConfiguration.DefaultPageOrientation;
        configuration.PageSize = PageSize ?? PdfPrinterConfiguration.DefaultPageSize;
        configuration.OutputDirectory = OutputDirectory ?? PdfPrinterConfiguration.DefaultOutputDirectory;
        configuration.RetentionDays = RetentionDays ?? PdfPrinterConfiguration.DefaultRetentionDays;

        return configuration;
    }

    public ClientPrintersPdfPrinterConfigurationDTO DeepClone()
    {
        return new ClientPrintersPdfPrinterConfigurationDTO(this);
    }

    object IDeepCloneable.DeepClone() => DeepClone();

    #endregion

    #endregion
}
