/*
 * Implements the VAT rate schedule interface by passing every call straight to static VatRateInfo
 * lookups. Each question has two overloads: one for a single timestamp and one for a date range.
 * The adapter keeps no state of its own.
 */
using System;
using WellaLio;
using VatRates;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace DeviceDiscovery;

internal class VatRateAdapter : IVatRateSchedule {
    #region Validity

    public bool IsRateValid(VatRate vatRate, DateTimeOffset timestamp) => VatRateInfo.HasRateAt(vatRate, timestamp);
    public bool IsRateValid(VatRate vatRate, DateTimeOffsetRange effectiveDate) => VatRateInfo.HasRateInRange(vatRate, effectiveDate);

    #endregion
    #region Rate

    public VatRateInfo GetRate(VatRate vatRate, DateTimeOffset timestamp) => VatRateInfo.GetAt(vatRate, timestamp);
    public VatRateInfo GetRate(VatRate vatRate, DateTimeOffsetRange effectiveDate) => VatRateInfo.GetInRange(vatRate, effectiveDate);

    #endregion
    #region Percent

    /// <summary>
    /// The result is the value GetReducedIndex returns for the timestamp, passed on unchanged.
    /// </summary>
    public int GetRatePercent(VatRate vatRate, DateTimeOffset timestamp) => VatRateInfo.GetReducedIndex(vatRate, timestamp);
    /// <summary>
    /// Despite its different name, this calls the same reduced-rate lookup with a period.
    /// </summary>
    public int GetPercentIn(VatRate vatRate, DateTimeOffsetRange effectiveDate) => VatRateInfo.GetReducedIndexInRange(vatRate, effectiveDate);

    #endregion
}
