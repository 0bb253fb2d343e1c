/*
 * Stores cash register certificates through an ICertificateStore and looks them up again, taking
 * the current time from an IDateTimeProvider. Adding a certificate checks it for expiry against
 * that time, saves a CertificateRecord stamped with the same time and then raises
 * CertificateAdded. Every lookup goes through FindLatestCertificatesAsync: the single-code methods
 * wrap the code in a CertificateFilter and take the first result. The Info and Valid variants read
 * the clock as well, either to wrap the certificate in a CertificateInfo or to drop an expired
 * one.
 */
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
namespace CashRegisterCache;

using System.Collections.Immutable;
using WellaLio;
using WellaLio.Core.Services;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Data.Records;
using Utilities;

internal sealed class CertificateManager : ICertificateManager
{
    public CertificateManager(
        IDateTimeProvider dateTimeProvider,
        ICertificateStore repository
    )
    {
        // Both dependencies are checked before either is stored, so a failed construction leaves
        // no half-set instance.
        _ = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
        _ = repository ?? throw new ArgumentNullException(nameof(repository));

        DateTimeProvider = dateTimeProvider;
        Repository = repository;
    }

    /// <summary>
    /// Raised synchronously on the caller's thread, and only after the store has accepted the
    /// record; a throwing handler makes AddCertificateAsync fail even though the certificate is
    /// already saved.
    /// </summary>
    public event EventHandler<CertificateAddedEventArgs>? CertificateAdded;

    private IDateTimeProvider DateTimeProvider { get; }

    private ICertificateStore Repository { get; }

    /// <exception cref="CertificateExpiredException">
    /// Certificate is expired.
    /// </exception>
    public async Task<CertificateInfo> AddCertificateAsync(
        Certificate certificate,
        CancellationToken cancellationToken
    )
    {
        if (certificate == null)
        {
            throw new ArgumentNullException(nameof(certificate));
        }

        // One clock read serves the expiry check, the record's timestamp and the returned
        // CertificateInfo, so all three agree.
        var now = await DateTimeProvider
            .GetNowAsync(cancellationToken)
            .ConfigureAwait(false);

        if (certificate.IsExpired(now))
        {
            throw new CertificateExpiredException(
                "Certificate expired.",
                certificate.CashRegisterCode
            );
        }

        var record = new CertificateRecord(now, certificate);

        // Checked after the clock read and before the write, so a cancellation arriving in between
        // saves nothing and raises no event.
        cancellationToken.ThrowIfCancellationRequested();

        await Repository
            .SaveCertificate(record, cancellationToken)
            .ConfigureAwait(false);

        CertificateAdded?.Invoke(this, new CertificateAddedEventArgs(certificate));

        return new CertificateInfo(certificate, now);
    }

    public async Task<IReadOnlyList<Certificate>> FindLatestCertificatesAsync(
        CertificateFilter filter,
        CancellationToken cancellationToken
    )
    {
        if (filter == null)
        {
            throw new ArgumentNullException(nameof(filter));
        }

        // Only CashRegisterCode is read from the filter; when it is set, the result has zero or
        // one element, never more.
        if (filter.CashRegisterCode is not null)
        {
            var record = await Repository
                .FindCertificate(filter.CashRegisterCode, cancellationToken)
                .ConfigureAwait(false);

            return record is null
                ? Array.Empty<Certificate>()
                : new[] { record.Certificate };
        }

        // Without a code, the result lists the certificates of all records the store returns.
        var records = await Repository
            .GetCertificates(cancellationToken)
            .ConfigureAwait(false);

        return records
            .Select(r => r.Certificate)
            .ToReadOnlyCollection();
    }

    public async Task<IReadOnlyList<CertificateInfo>> FindLatestCertificateInfoAsync(
        CertificateFilter filter,
        CancellationToken cancellationToken
    )
    {
        // The time is read before the lookup, so every CertificateInfo in the result carries the
        // same timestamp; a null filter is rejected only afterwards, inside
        // FindLatestCertificatesAsync.
        var now = await DateTimeProvider
            .GetNowAsync(cancellationToken)
            .ConfigureAwait(false);

        var infos = await FindLatestCertificatesAsync(filter, cancellationToken).ConfigureAwait(false);

        return infos
            .Select(c => new CertificateInfo(c, now))
            .ToReadOnlyCollection();
    }

    public async Task<CertificateInfo?> FindLatestCertificateInfoAsync(
        ORPCode cashRegisterCode,
        CancellationToken cancellationToken
    )
    {
        // The clock is read only when a certificate was found.
        var certificate = await FindLatestCertificateAsync(cashRegisterCode, cancellationToken)
            .ConfigureAwait(false);

        if (certificate is null)
        {
            return null;
        }

        var now = await DateTimeProvider
            .GetNowAsync(cancellationToken)
            .ConfigureAwait(false);

        return new CertificateInfo(certificate, now);
    }

    public async Task<Certificate?> FindLatestValidCertificateAsync(
        ORPCode cashRegisterCode,
        CancellationToken cancellationToken
    )
    {
        var certificate = await FindLatestCertificateAsync(cashRegisterCode, cancellationToken)
            .ConfigureAwait(false);

        if (certificate is null)
        {
            return null;
        }

        var now = await DateTimeProvider
            .GetNowAsync(cancellationToken)
            .ConfigureAwait(false);

        // An expired certificate gives null, the same as a missing one, so callers cannot tell the
        // two apart.
        return certificate.IsExpired(now) ? null : certificate;
    }

    public async Task<CertificateInfo?> FindLatestValidCertificateInfoAsync(
        ORPCode cashRegisterCode,
        CancellationToken cancellationToken
    )
    {
        var certificate = await FindLatestCertificateAsync(cashRegisterCode, cancellationToken)
            .ConfigureAwait(false);

        if (certificate is null)
        {
            return null;
        }

        var now = await DateTimeProvider
            .GetNowAsync(cancellationToken)
            .ConfigureAwait(false);

        return certificate.IsExpired(now)
            ? null
            : new CertificateInfo(certificate, now);
    }

    public async Task<Certificate?> FindLatestCertificateAsync(
        ORPCode cashRegisterCode,
        CancellationToken cancellationToken
    )
    {
        if (cashRegisterCode is null)
        {
            throw new ArgumentNullException(nameof(cashRegisterCode));
        }

        // Wrapping the code in a filter sends this call through the single-record branch of
        // FindLatestCertificatesAsync, and FirstOrDefault turns an empty result into null.
        var certificates = await FindLatestCertificatesAsync(
            new CertificateFilter { CashRegisterCode = cashRegisterCode },
            cancellationToken
        ).ConfigureAwait(false);

        return certificates.FirstOrDefault();
    }
}
