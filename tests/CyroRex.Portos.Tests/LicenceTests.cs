using CrockfordBase32;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Licence;
using CyroRex.mPOS.Licence.Exceptions;
using CyroRex.mPOS.Licence.Services;
using CyroRex.mPOS.Licence.Validators;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Primitives;
using Xunit;

namespace CyroRex.Portos.Tests
{
    public class LicenceTests
    {
        /// <summary>
        /// One object serves as both the licence store and the certificate id store, so a test can
        /// read back what the manager saved.
        /// </summary>
        private sealed class StoredLicence : ILicenceProvider, ICertificateIdManager
        {
            public ProductLicence Licence { get; set; }
            public uint CertificateId { get; set; }

            public IChangeToken GetLicenceChangeToken() => NullChangeToken.Singleton;
            public IChangeToken GetReloadToken() => NullChangeToken.Singleton;
            public Task<ProductLicence> LoadLicence(CancellationToken cancellationToken) => Task.FromResult(Licence);
            public Task SaveLicence(ProductLicence licence, CancellationToken cancellationToken) { Licence = licence; return Task.CompletedTask; }
            public Task<uint> GetCertificateIdAsync(CancellationToken cancellationToken) => Task.FromResult(CertificateId);
            public Task SetCertificateIdAsync(uint certificateId, CancellationToken cancellationToken) { CertificateId = certificateId; return Task.CompletedTask; }
        }

        private static ProductLicence Licence(DateTime activationDate, DateTime expirationDate) =>
            new ProductLicenceBuilder().SetCertificateId(1234).SetMaxDevicesCount(2)
                .SetActivationDate(activationDate).SetExpirationDate(expirationDate).Build();

        private static LicenceManager Manager(StoredLicence store) =>
            new LicenceManager(store, store, NullLogger<LicenceManager>.Instance);

        [Fact]
        public async Task InvalidatedLicenceIsExpiredAndStored()
        {
            // Activation ten days back and expiry a hundred days ahead keep the licence valid
            // until Invalidate.
            var store = new StoredLicence { Licence = Licence(DateTime.Now.AddDays(-10), DateTime.UtcNow.AddDays(100)) };
            var manager = Manager(store);

            Assert.False((await manager.GetLicence(CancellationToken.None)).IsExpired());
            await manager.Invalidate(CancellationToken.None);

            Assert.True((await manager.GetLicence(CancellationToken.None)).IsExpired());
            // Invalidate writes the expired licence to the store as well, not only to the
            // manager's copy.
            Assert.True(store.Licence.IsExpired());
        }

        [Fact]
        public async Task LicenceActivatedInTheFutureIsRefusedAsClockRollback()
        {
            var validator = new LicenceValidator(new StoredLicence());

            // Activation one day back passes. Two days ahead is refused, because a future
            // activation is read as a clock moved back.
            await validator.ValidateAsync(Licence(DateTime.Now.AddDays(-1), DateTime.UtcNow.AddDays(100)), CancellationToken.None);
            await Assert.ThrowsAsync<LicenceInvalidException>(
                () => validator.ValidateAsync(Licence(DateTime.Now.AddDays(2), DateTime.UtcNow.AddDays(100)), CancellationToken.None));
        }

        [Fact]
        public async Task ActivationCodeWithABadSignatureIsRefused()
        {
            var store = new StoredLicence();
            var bigBang = new DateTime(2014, 1, 1);
            // Both day counts are counted from bigBang and written as five digits (D5).
            var expirationDays = (DateTime.Today.AddDays(365) - bigBang).Days;
            var codeValidDays = (DateTime.Today.AddDays(30) - bigBang).Days;
            // Format version 3, licence expiry, code expiry, a signature hash that is not the licence's, 2 devices.
            var digits = $"3{expirationDays:D5}{codeValidDays:D5}000000{2:D2}";
            var code = new CrockfordBase32Encoding().Encode(ulong.Parse(digits), false);
            var request = new ProductLicenceRequestBuilder().SetCertificateId(1234).SetMaxDevicesCount(2).Build();

            var error = await Assert.ThrowsAsync<LicenceActivationException>(
                () => Manager(store).Activate(new ProductLicenceActivation(code, request), CancellationToken.None));

            // The reason sits on the inner exception. The outer one only reports that activation
            // failed.
            Assert.Contains("signature", error.InnerException?.Message);
            // A refused code must leave the store empty: nothing is saved when activation fails.
            Assert.Null(store.Licence);
        }
    }
}
