/*
 * Two printer status implementations that refuse every status request with a NotSupportedException
 * carrying a localized message; each is reached through its shared static Instance.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using WellaLio;
using Utilities;
using WellaLio.Core.Data;

namespace BlockStorage;

sealed class UnsupportedPrinterStatusProvider : IPrinterStatusProvider
{
    /// <summary>
    /// The method is not async, so the exception is thrown at the call itself rather than stored in
    /// a returned task.
    /// </summary>
    public Task<PrinterStatus> GetPrinterStatus(DrawerPin input, CancellationToken token) =>
        throw new NotSupportedException(localization.ExceptionMessage.MethodIsNotSupported);

    public static UnsupportedPrinterStatusProvider Instance { get; } = new UnsupportedPrinterStatusProvider();
}

sealed class UnsupportedPrinterStatusInfoProvider : IPrinterStatusRepository
{
    public bool IsPrinterReadinessRequired => false;

    public Task<PrinterStatusInfo> GetPrinterStatusInfoAsync(CancellationToken token) =>
        throw new NotSupportedException(localization.ExceptionMessage.MethodIsNotSupported);

    public static UnsupportedPrinterStatusInfoProvider Instance { get; } = new();
}
