using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.Serialization;
using CommunityToolkit.Diagnostics;

namespace WellaLio
{
    /// <summary>
    /// Indicates that the license is not valid.
    /// </summary>
    public class LicenseInvalidException : LicenseException
    {
        internal const String InvalidMessage = "Licencia nie je platná.";

        /// <summary>
        /// Storage is null when no storage result was given, as with the message-only constructors
        /// and FromVerificationResult on a result with a null storage.
        /// </summary>
        private readonly LicenseVerificationResultStorage storage;
        private readonly IImmutableList<LicenseVerificationResultFeature>? features;

        /// <summary>
        /// Initializes a new instance a <see cref="LicenseInvalidException"/> class.
        /// </summary>
        public LicenseInvalidException()
            : this(InvalidMessage)
        {
        }

        /// <summary>
        /// Initializes a new instance a <see cref="LicenseInvalidException"/> class.
        /// </summary>
        /// <param name="storage">Result of the license storage.</param>
        /// <param name="features">Results of cloud licensed features.</param>
        public LicenseInvalidException(LicenseVerificationResultStorage? storage, IImmutableList<LicenseVerificationResultFeature>? features)
            : this(InvalidMessage, storage, features)
        {
        }

        /// <summary>
        /// Initializes a new instance a <see cref="LicenseInvalidException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public LicenseInvalidException(String message)
            : this(message, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance a <see cref="LicenseInvalidException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="storage">Result of the license storage.</param>
        /// <param name="features">Results of cloud licensed features.</param>
        public LicenseInvalidException(String message, LicenseVerificationResultStorage? storage, IImmutableList<LicenseVerificationResultFeature>? features)
            : this(message, storage, features, null)
        {
        }

        /// <summary>
        /// Initializes a new instance a <see cref="LicenseInvalidException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or <see langword="null"/> if no inner exception is specified.</param>
        public LicenseInvalidException(String? message, Exception? innerException)
            : this(message, null, null, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance a <see cref="LicenseInvalidException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="storage">Result of the license storage.</param>
        /// <param name="features">Results of cloud licensed features.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or <see langword="null"/> if no inner exception is specified.</param>
        public LicenseInvalidException(String? message, LicenseVerificationResultStorage? storage, IImmutableList<LicenseVerificationResultFeature>? features, Exception? innerException)
            : base(message, innerException)
        {
            // The null-forgiving operator only silences the nullable warning; a null storage is
            // stored as is.
            this.storage = storage!;
            this.features = features;
        }

        // This constructor is needed for serialization.
        /// <summary>
        /// Initializes a new instance of <see cref="LicenseInvalidException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected LicenseInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets a result of the license storage.
        /// </summary>
        public LicenseVerificationResultStorage Storage
        {
            get { return this.storage; }
        }

        /// <summary>
        /// Gets a read-only collection of results of cloud licensed features including
        /// SKU and verification result for each feature.
        /// </summary>
        public IImmutableList<LicenseVerificationResultFeature>? Features
        {
            get { return this.features; }
        }

        /// <summary>
        /// Precondition: the result must be invalid, otherwise ArgumentException is thrown.
        /// </summary>
        internal static LicenseInvalidException FromVerificationResult(LicenseVerificationResult result)
        {
            Guard.IsNotNull(result);

            if (result.IsValid())
            {
                throw new ArgumentException("Result must be invalid.", nameof(result));
            }

            // Alerts from invalid features come first, storage alerts are appended after them.
            var alerts = result.Features
                ?.Where(m => !m.IsValid)
                .SelectMany(m => m.GetErrorAlerts())
                .ToList();

            // With null Features the null-conditional chain yields null, so an empty list is used
            // instead.
            if (alerts is null)
            {
                alerts = new List<LicenseVerificationResultAlert>();
            }

            if (!result.Storage.IsValid)
            {
                var storageAlerts = result.Storage.GetErrorAlerts();
                alerts.AddRange(storageAlerts);
            }

            // Exactly one alert supplies the message; none or several fall back to the generic
            // text. For example, an invalid storage with one alert and all features valid gives
            // that alert's message.
            var message = alerts.Count == 1 ? alerts[0].Message : InvalidMessage;
            // Features are copied into an immutable list, so later changes to the source
            // collection are not seen; null stays null.
            var exception = new LicenseInvalidException(message, result.Storage, result.Features?.ToImmutableList());
            return exception;
        }
    }
}
