using System;
using System.Threading;
using System.Threading.Tasks;
using Messages;
using Microsoft.Extensions.Logging;
using Utilities;
using WellaLio.Core.Data;
using WellaLio.Configuration;

namespace WellaLio {
    /// <summary>
    /// This library allows you to integrate your device with the government’s electronic cash register system called garleLia.
    /// </summary>
    public sealed partial class Client:
        IDisposable {
#if CLIENT_SECOND_COPY // RegisterReceipt is an older, obfuscated repeat of RegisterReceiptAsync (Client.cs), which is built.
        /// <summary>
        /// Asynchronously registers a receipt with garleLia.
        /// </summary>
        /// <param name="receiptRequest">A request to register a receipt.</param>
        /// <param name="cancellationToken">A token to request cancellation of the operation.</param>
        /// <returns>A task that promises to return the result of receipt registration.</returns>
        public async Task<ReceiptRegistrationResult> RegisterReceipt(
            ReceiptRegistrationRequest receiptRequest,
            CancellationToken cancellationToken) {
            if (receiptRequest == null) {
                throw new ArgumentNullException(Strings.ab());
            }

            B();

            var cashRegisterCode = receiptRequest.Data.CashRegisterCode;
            var subject = await SubjectProvider.GetAsync(cashRegisterCode, cancellationToken)
                .ConfigureAwait(false);

            var operation = GarleLiaClient.A(receiptRequest, subject.Certificate.a());
            var version = ((IVersionProvider)operation).GetVersion();
            var requestRecord = new ReceiptRegistrationRequestRecord(receiptRequest, version);
            // The request record is saved before the operation is sent, so a stored request exists
            // even when sending throws or is cancelled and no response record follows.
            await Repository.A(requestRecord, cancellationToken)
                .ConfigureAwait(false);

            var garleLiaResult = await operation.A(cancellationToken)
                .ConfigureAwait(false);

            var now = await DateTimeProvider.GetNowAsync(cancellationToken)
                .ConfigureAwait(false);
            var responseRecord = A(now, receiptRequest.Header.UUID, garleLiaResult);
            // The response record is saved before any error is raised, so failed registrations are
            // stored too, keyed by the request header's UUID.
            await Repository.A(responseRecord, cancellationToken)
                .ConfigureAwait(false);

            // Only failures whose error does not carry the Other code are passed on with the
            // request, and this happens before ResultChecker can throw.
            if (!garleLiaResult.IsSuccessful && !garleLiaResult.Error.HasGarleLiaErrorCode(GarleLiaErrorCode.Other)) {
                A((RegistrationRequest)receiptRequest, garleLiaResult.Error.GarleLiaError);
            }

            ResultChecker.ThrowIfError(garleLiaResult);
            return garleLiaResult.Result;
        }

#endif

        /// <summary>
        /// Asynchronously verifies the license against garleLia's license verification service.
        /// </summary>
        /// <param name="cancellationToken">A token to request cancellation of the operation.</param>
        /// <returns>A task that promises to return the verification result.</returns>
        /// <exception cref="LicenseException">Thrown when the license verification fails.</exception>
        public Task<LicenseVerificationResult> VerifyLicense(CancellationToken cancellationToken) {
            // The public overload never forces a refresh.
            return VerifyLicense(cancellationToken, false);
        }

        private async Task<LicenseVerificationResult> VerifyLicense(
            CancellationToken cancellationToken,
            bool forceRefresh) {
            ThrowIfDisposed();

            // A virtual repository returns a result without reading storage or calling the licence
            // service.
            if (Repository.IsVirtual) {
                return LicenseVerificationResult.CreateValid();
            }

            var storageInfo = await Repository.GetStorageInfoAsync(cancellationToken)
                .ConfigureAwait(false);
            var identity = await Repository.GetDeviceInfoAsync(cancellationToken)
                .ConfigureAwait(false);
            var outcome = await LicenseVerificationService.VerifyStorageAsync(identity, storageInfo, forceRefresh, cancellationToken)
                .ConfigureAwait(false);

            // An outcome that did not complete is turned into a LicenseException that wraps its
            // error, so callers never get an empty result.
            if (!outcome.Completed) {
                throw new LicenseException(Strings.Qv(), outcome.Error);
            }

            return new LicenseVerificationResult(outcome.Result);
        }

        private async Task EnsureMinimumDelayAsync(
            TimeSpan elapsed,
            CancellationToken cancellationToken) {
            // The wait targets a 5000 ms gap, so an elapsed time of 1200 ms leaves 3800 ms to
            // wait, and an elapsed time of 5000 ms or more means no wait at all.
            var remaining = TimeSpan.FromMilliseconds(5000d) - elapsed;

            if (remaining.TotalMilliseconds > 0d) {
                Logger.LogInformation(Strings.QW(), Math.Truncate(remaining.TotalMilliseconds), 5000);
                await Task.Delay(remaining, cancellationToken)
                    .ConfigureAwait(false);
            }
        }
    }
}

namespace Assertions {
    using WellaLio;

    internal static class EnvironmentExtensions {
        public static EndpointKind ToKind(
            this GarleLiaEnvironment environment) {
            // ToKind and ToEnvironment map the same two pairs in opposite directions, so a value
            // added to one switch also needs adding to the other. Any other value throws
            // ArgumentOutOfRangeException.
            return environment switch {
                GarleLiaEnvironment.Production => EndpointKind.Production2,
                GarleLiaEnvironment.Playground => EndpointKind.Playground2,
                _ => throw new ArgumentOutOfRangeException(
                    Strings.Y())
            };
        }

        public static GarleLiaEnvironment ToEnvironment(
            this EndpointKind environment) {
            return environment switch {
                EndpointKind.Production2 => GarleLiaEnvironment.Production,
                EndpointKind.Playground2 => GarleLiaEnvironment.Playground,
                _ => throw new ArgumentOutOfRangeException(
                    Strings.Y())
            };
        }
    }
}
