/*
 * Reads and writes one licence file and, on load, checks that it has not been edited and that the
 * clock has not been set back. LoadLicence reads the record under a lock and checks its hash and
 * stamp. It then moves the stamp to yesterday, saves the record back and converts it to a
 * ProductLicence. SaveLicence goes through the same save step, so every write is stamped and
 * rehashed first. A lazily built file provider watches the file for change tokens.
 */
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.FileProviders.Physical;
using Microsoft.Extensions.Primitives;
using CyroRex.Common.Helpers;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Licence.Exceptions;
using CyroRex.mPOS.Licence.FileLicenceProvider.Converters;
using CyroRex.mPOS.Licence.FileLicenceProvider.Exceptions;
using CyroRex.mPOS.Licence.FileLicenceProvider.Helpers;
using CyroRex.mPOS.Licence.FileLicenceProvider.Models;
using CyroRex.mPOS.Licence.FileLicenceProvider.Resources;
using CyroRex.Validation;
using CyroRex.Validation.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Licence.FileLicenceProvider
{
    public sealed class FileLicenceProvider : ILicenceProvider
    {
        private readonly string licenceFilePath;
        private readonly SecureString licenceSecret;
        private readonly ILicenceConverter licenceConverter;
        private readonly Lazy<PhysicalFileProvider> lazyPhysicalFileProvider;
        /// <summary>
        /// Serialises reads and writes made through this instance only; as a plain in-process lock
        /// it does not coordinate with other processes.
        /// </summary>
        private readonly object rwLock = new object();

        public FileLicenceProvider(string licenceFilePath, SecureString licenceSecret)
        {
            if (string.IsNullOrEmpty(licenceFilePath))
                throw new ArgumentException(Messages.LicenceFilePathCanNotBeEmpty, nameof(licenceFilePath));

            this.licenceFilePath = licenceFilePath;
            this.licenceSecret = licenceSecret ?? throw new ArgumentNullException(nameof(licenceSecret));
            this.licenceConverter = new LicenceConverter();
            this.lazyPhysicalFileProvider = new Lazy<PhysicalFileProvider>(CreatePhysicalFileProvider);
        }

        private PhysicalFileProvider FileProvider => lazyPhysicalFileProvider.Value;

        public IChangeToken GetLicenceChangeToken()
        {
            var pattern = Path.GetFileName(licenceFilePath);
            // The provider is rooted at the file's directory, so the pattern is just the file
            // name. A change token fires once, so a caller must fetch a new one to keep watching.
            return FileProvider.Watch(pattern);
        }

        private PhysicalFileProvider CreatePhysicalFileProvider()
        {
            var licenceFilePaths = Path.GetDirectoryName(licenceFilePath);
            return new PhysicalFileProvider(licenceFilePaths);
        }

        public ProductLicence LoadLicence()
        {
            var licence = ProductLicence.Defult;
            var licenceData = LoadLicenceData();
            if (licenceData != null)
            {
                var validationResult = ValidateLicence(licenceData, licenceSecret);
                if (!validationResult.IsValid)
                {
                    var ex = validationResult.ToValidationException(licenceData);
                    throw new LicenceException(validationResult.Message, ex);
                }

                try
                {
                    // Example: a file saved on day 10 holds the stamp day 9 00:00. With the clock
                    // moved back to day 9 noon, now is still after the stamp, so validation
                    // passes. But yesterday is then day 8, and the stamp's day 9 is later, so
                    // StampLastDay throws here.
                    licenceData.StampLastDay();
                }
                catch (InvalidOperationException)
                {
                    throw new LicenceException(Messages.ValidationFailedTimeChangeDetected);
                }

                SaveLicenceData(licenceData);

                licence = licenceConverter.ToLicence(licenceData);
            }
            return licence;
        }

        public void SaveLicence(ProductLicence licence)
        {
            // The new record starts with a default Stamp, which is earlier than yesterday.
            // SaveLicenceData's stamp step therefore sets it to yesterday before hashing.
            var licenceData = new LicenceData(licence);
            SaveLicenceData(licenceData);
        }

        private LicenceData LoadLicenceData()
        {
            lock (rwLock)
            {
                return LoadLicenceData(licenceFilePath);
            }
        }

        /// <summary>
        /// Returns null when the file is absent. A format or disallowed-type error becomes
        /// LicenceCorruptedException. Other I/O errors, such as a missing directory, pass through
        /// unchanged.
        /// </summary>
        private static LicenceData LoadLicenceData(string filePath)
        {
            LicenceData licenceData = null;
            try
            {
                licenceData = FileHelper.LoadBinary<LicenceData>(filePath);
            }
#pragma warning disable S2737 // "catch" clauses should do more than rethrow
            catch (FileNotFoundException)
            {
                // continue
            }
#pragma warning restore S2737 // "catch" clauses should do more than rethrow
            catch (SerializationException ex)
            {
                throw new LicenceCorruptedException(ex);
            }
            return licenceData;
        }

        private void SaveLicenceData(LicenceData licence)
        {
            // Stamping must come before Rehash because the stamp is part of the hash input. In the
            // other order, the saved hash would fail IsHashValid on the next load.
            licence.StampLastDay();
            licence.Rehash(licenceSecret);

            lock (rwLock)
            {
                FileHelper.SaveBinary(licenceFilePath, licence);
            }
        }

        internal ValidationResult ValidateLicence(LicenceData licence, SecureString secret)
        {
            if (licence == null)
                throw new ArgumentNullException(nameof(licence));

            var validationFailures = new List<MemberValidationFailure>();

            if (!licence.IsHashValid(secret))
                validationFailures.Add(new MemberValidationFailure(nameof(licence.Hash), $"Licence hash does not match."));

            // After a save the stamp is yesterday's midnight in local time. A stamp later than now
            // means the clock reads earlier than the day before the last save.
            if (DateTime.UtcNow < licence.Stamp.ToUniversalTime())
                validationFailures.Add(new MemberValidationFailure(nameof(licence.Stamp), Messages.ValidationFailedTimeChangeDetected));

            return ValidationResult.Create(validationFailures);
        }

        Task<ProductLicence> ILicenceProvider.LoadLicence(CancellationToken cancellationToken)
        {
            // The token only cancels a run that has not started; once LoadLicence is running, it
            // finishes.
            return Task.Run(() => LoadLicence(), cancellationToken);
        }

        Task ILicenceProvider.SaveLicence(ProductLicence licence, CancellationToken cancellationToken)
        {
            return Task.Run(() => SaveLicence(licence), cancellationToken);
        }
    }
}
