/*
 * Holds the current product licence in memory and loads it from the licence provider on first
 * request. Activation decodes a code, checks its version and certificate id, records the id, and
 * validates and saves the new licence. Writes run under one async lock and raise LicenceChanged
 * with the old and new values. On Windows, a system clock change drops the cached licence. A
 * change signalled by the provider drops it too, unless this class is loading or saving at that
 * moment; the next GetLicence then reloads it.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Microsoft.Win32;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Licence.Exceptions;
using CyroRex.mPOS.Licence.Models;
using CyroRex.mPOS.Licence.Services;
using CyroRex.mPOS.Licence.Validators;
using Nito.AsyncEx;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Licence
{
    public sealed class LicenceManager : ILicenceManager, IDisposable
    {
        /// <summary>
        /// Version of format.
        /// </summary>
        private const Byte Version = 3;

        /// <summary>
        /// Raised after the cached licence is replaced, including by null when it is released.
        /// </summary>
        public event EventHandler<ProductLicenceChangedEventArgs> LicenceChanged;

        /// <summary>
        /// True while this instance loads or saves through the provider, so OnLicenceChanged can
        /// ignore change signals that this class caused itself.
        /// </summary>
        private bool isLicenceRwInProgress;

        /// <summary>
        /// The cached licence; null means it is not loaded yet or has been released.
        /// </summary>
        private ProductLicence licence;

        /// <summary>
        /// Serialises loading, setting and releasing of the cached licence.
        /// </summary>
        private readonly AsyncLock licenceLocker = new AsyncLock();

        private readonly ICertificateIdManager certificateIdManager;

        private readonly ILicenceSignatureProvider licenceSignatureProvider;

        /// <summary>
        /// Disposed in Dispose to stop the provider change-token callbacks.
        /// </summary>
        private readonly IDisposable licenceChangeSubscription;

        private readonly ILicenceProvider licenceProvider;

        private readonly ILicenceValidator licenceValidator;

        private readonly ILogger<LicenceManager> logger;

        /// <summary>
        /// Public constructor that creates the default signature provider and validator; the
        /// internal constructor chains to it and then replaces both.
        /// </summary>
        public LicenceManager(
            ILicenceProvider licenceProvider,
            ICertificateIdManager certificateIdManager,
            ILogger<LicenceManager> logger)
        {
            this.licenceProvider = licenceProvider ?? throw new ArgumentNullException(nameof(licenceProvider));
            this.certificateIdManager = certificateIdManager ?? throw new ArgumentNullException(nameof(certificateIdManager));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));

            this.licenceSignatureProvider = new LicenceSignatureProvider();
            this.licenceValidator = new LicenceValidator(certificateIdManager);

            // The TimeChanged event is used only on Windows; the handler is detached again in
            // Dispose.
            if (OperatingSystem.IsWindows()) SystemEvents.TimeChanged += this.SystemEvents_TimeChanged;

            // ChangeToken.OnChange fetches a new token from the provider after each signal, so
            // every later change is also observed.
            this.licenceChangeSubscription = ChangeToken.OnChange(
                licenceProvider.GetLicenceChangeToken,
                () => { OnLicenceChanged(); });
        }

        /// <summary>
        /// Test builder for easy injecting.
        /// </summary>
        /// <param name="licenceProvider"></param>
        /// <param name="certificateIdManager"></param>
        /// <param name="licenceSignatureProvider"></param>
        /// <param name="licenceValidator"></param>
        /// <param name="logger"></param>
        internal LicenceManager(
            ILicenceProvider licenceProvider,
            ICertificateIdManager certificateIdManager,
            ILicenceSignatureProvider licenceSignatureProvider,
            ILicenceValidator licenceValidator,
            ILogger<LicenceManager> logger) : this(licenceProvider, certificateIdManager, logger)
        {
            // This runs after the chained constructor, which has already subscribed to events and
            // created defaults that are overwritten here.
            this.licenceSignatureProvider = licenceSignatureProvider
                ?? throw new ArgumentNullException(nameof(licenceSignatureProvider));

            this.licenceValidator = licenceValidator ?? throw new ArgumentNullException(nameof(licenceValidator));
        }

        public async Task<ProductLicence> GetLicence(CancellationToken cancellationToken)
        {
            using (await this.licenceLocker.LockAsync(cancellationToken))
            {
                // The provider is called only while the cache is empty; if it returns null, the
                // next call tries again.
                if (this.licence == null)
                {
                    try
                    {
                        // The flag stays set for the whole load, so a change signal raised during
                        // this provider read does not release the licence.
                        this.isLicenceRwInProgress = true;
                        Console.WriteLine("Loading licence");
                        this.licence = await this.licenceProvider.LoadLicence(cancellationToken);
                    }
                    finally
                    {
                        this.isLicenceRwInProgress = false;
                    }
                }
            }

            // Returns the cached value read after the lock has been released.
            return this.licence;
        }

        /// <summary>
        /// Saves first (when persist is set), so a failing validation or save leaves the cache
        /// unchanged and raises no event.
        /// </summary>
        private async Task SetLicence(ProductLicence licence, Boolean persist, CancellationToken cancellationToken)
        {
            using (await this.licenceLocker.LockAsync(cancellationToken))
            {
                if (persist)
                {
                    await this.SaveLicence(licence, cancellationToken);
                }

                var oldValue = this.licence;
                this.licence = licence;

                // The event fires while the lock is still held.
                RaiseLicenceChanged(oldValue, licence);
            }
        }

        /// <summary>
        /// Any failure inside the try reaches callers as a LicenceActivationException; a null
        /// activation throws ArgumentNullException before it.
        /// </summary>
        public async Task<ProductLicence> Activate(ProductLicenceActivation activation, CancellationToken cancellationToken)
        {
            if (activation == null)
            {
                throw new ArgumentNullException(nameof(activation));
            }

            try
            {
                var extensionContext = LicenceActivationCode.DecodeActivationCode(activation.Code);

                var version = extensionContext.Version;

                // Only codes whose version digit equals Version (3) are accepted.
                if (version != Version)
                {
                    throw new InvalidOperationException($"Invalid code version. Expected: {Version}, actual: {version}.");
                }
                var newLicence = LicenceActivationCode.ApplyExtensionContext(
                    extensionContext, activation.Licence, licenceSignatureProvider);

                // A stored certificate id of 0 means none is set yet, so any licence is accepted;
                // otherwise the ids must match.
                var currentCertId = await certificateIdManager.GetCertificateIdAsync(cancellationToken);

                if (currentCertId != 0 && currentCertId != newLicence.CertificateId)
                {
                    throw new LicenceActivationException("Aktivačný kód je určený pre iné číslo certifikátu.");
                }

                // The certificate id is stored before the licence is saved, so it stays set even
                // if SetLicence then fails.
                await certificateIdManager.SetCertificateIdAsync(newLicence.CertificateId, cancellationToken);

                await this.SetLicence(newLicence, true, cancellationToken);

                return newLicence;
            }
            catch (LicenceActivationException)
            {
                // Rethrows activation errors unchanged so they are not wrapped a second time.
                throw;
            }
            catch (Exception ex)
            {
                // Every other exception, cancellation included, is wrapped and keeps the original
                // as the inner exception.
                throw new LicenceActivationException(ex);
            }
        }

        public Task<String> GenerateExtensionRequestCode(ProductLicenceRequest request, CancellationToken cancellationToken)
        {
            // The token only stops the work if it is cancelled before the task starts.
            return Task.Run(() => this.GenerateExtensionRequestCode(request), cancellationToken);
        }

        private String GenerateExtensionRequestCode(ProductLicenceRequest request)
        {
            return LicenceRequestCode.EncodeRequestCode(request, this.licenceSignatureProvider, LicenceManager.Version);
        }

        public async Task Invalidate(CancellationToken cancellationToken)
        {
            var licence = await GetLicence(cancellationToken);

            // Copies the current licence with its activation and expiration dates set to
            // DateTime.MinValue.
            licence = new ProductLicenceBuilder(licence).SetExpired().Build();

            // The expired copy is validated and saved like any other licence; MinValue passes the
            // activation-date check in the validator.
            await this.SetLicence(licence, true, cancellationToken);
        }

        /// <summary>
        /// Clears the cache without saving and raises LicenceChanged with a null new value.
        /// </summary>
        private Task Release(CancellationToken cancellationToken)
        {
            return this.SetLicence(null, false, cancellationToken);
        }

        private async Task SaveLicence(ProductLicence licence, CancellationToken cancellationToken)
        {
            if (licence == null)
            {
                throw new ArgumentNullException(nameof(licence));
            }

            // Runs validation before any write, so an invalid licence never reaches the provider.
            await this.ThrowIfInvalid(licence, cancellationToken);

            try
            {
                // Marks the write so the provider change signal it may trigger is ignored by
                // OnLicenceChanged.
                this.isLicenceRwInProgress = true;
                await this.licenceProvider.SaveLicence(licence, cancellationToken);
            }
            finally
            {
                this.isLicenceRwInProgress = false;
            }
        }

        private void RaiseLicenceChanged(ProductLicence oldValue, ProductLicence newValue)
        {
            var args = new ProductLicenceChangedEventArgs(oldValue, newValue);
            this.LicenceChanged?.Invoke(this, args);
        }

        private async Task ThrowIfInvalid(ProductLicence licence, CancellationToken cancellationToken)
        {
            if (licence == null)
            {
                throw new ArgumentNullException(nameof(licence));
            }

            await this.licenceValidator.ValidateAsync(licence, cancellationToken);
        }

        /// <summary>
        /// Clears the cache on a background task so the next GetLicence reloads the licence after a
        /// clock change.
        /// </summary>
        private void SystemEvents_TimeChanged(object sender, EventArgs e)
        {
            Task.Run(() => this.Release(CancellationToken.None));
        }

        private void OnLicenceChanged()
        {
            // Change signals that arrive while this instance is loading or saving are ignored; all
            // others clear the cache.
            if (!this.isLicenceRwInProgress)
            {
                Task.Run(() => this.Release(CancellationToken.None));
            }
        }

        /// <summary>
        /// Makes repeated Dispose calls do nothing.
        /// </summary>
        private bool disposedValue = false;
        private void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (OperatingSystem.IsWindows()) SystemEvents.TimeChanged -= this.SystemEvents_TimeChanged;
                    this.licenceChangeSubscription.Dispose();
                }

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Implemented explicitly, so callers must dispose through an IDisposable reference or a
        /// using statement.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose(true);
        }
    }
}
