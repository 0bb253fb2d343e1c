/*
 * Contract shared by the API problem details, extending RFC 7807 problem details with a trace id
 * and an ApiErrorCode. Newtonsoft.Json deserializes the interface through the JsonSubtypes
 * converter. The converter reads the "code" property of the incoming JSON and instantiates the
 * class listed for that code in the KnownSubType attributes. Codes without an entry fall back to
 * GeneralProblemDetails. A new error type therefore needs both an ApiErrorCode member and a
 * KnownSubType line here, or clients receive it as a general error.
 */
using JsonSubTypes;
using Newtonsoft.Json;
using CyroRex.RFC7807;

namespace WellaLio.API.DTOs.ProblemDetails
{
    // The converter's discriminator name must equal the JSON name of Code, and both use
    // JsonCodePropertyName, so renaming it keeps them in step. Unknown and GeneralError both map
    // to GeneralProblemDetails, so codes 0 and -100 deserialize to the same class.
    [JsonConverter(typeof(JsonSubtypes), JsonCodePropertyName)]

    // Fallback type
    [JsonSubtypes.FallBackSubType(typeof(GeneralProblemDetails))]

    // General errors
    [JsonSubtypes.KnownSubType(typeof(GeneralProblemDetails), ApiErrorCode.Unknown)]
    [JsonSubtypes.KnownSubType(typeof(GeneralProblemDetails), ApiErrorCode.GeneralError)]
    [JsonSubtypes.KnownSubType(typeof(ClientLockedProblemDetails), ApiErrorCode.ClientLocked)]
    [JsonSubtypes.KnownSubType(typeof(InvalidTimeProblemDetails), ApiErrorCode.InvalidTime)]
    [JsonSubtypes.KnownSubType(typeof(InvalidReceiptNumberProblemDetails), ApiErrorCode.InvalidReceiptNumber)]
    [JsonSubtypes.KnownSubType(typeof(ReceiptNotFoundProblemDetails), ApiErrorCode.ReceiptNotFound)]
    [JsonSubtypes.KnownSubType(typeof(GarleLiaEnvironmentMismatchProblemDetails), ApiErrorCode.InvalidGarleLiaEnvironment)]

    // Identity
    [JsonSubtypes.KnownSubType(typeof(IdentityNotFoundProblemDetails), ApiErrorCode.IdentityNotFound)]

    // Certificates
    [JsonSubtypes.KnownSubType(typeof(CertificateProblemDetails), ApiErrorCode.CertificateError)]
    [JsonSubtypes.KnownSubType(typeof(CertificateNotFoundProblemDetails), ApiErrorCode.CertificateNotFound)]
    [JsonSubtypes.KnownSubType(typeof(CertificateExpiredProblemDetails), ApiErrorCode.CertificateExpired)]

    // Storage
    [JsonSubtypes.KnownSubType(typeof(StorageProblemDetails), ApiErrorCode.StorageError)]
    [JsonSubtypes.KnownSubType(typeof(StorageInsufficientSpaceProblemDetails), ApiErrorCode.StorageInsufficientSpace)]
    [JsonSubtypes.KnownSubType(typeof(StorageDicMismatchProblemDetails), ApiErrorCode.StorageDICMismatch)]
    [JsonSubtypes.KnownSubType(typeof(StorageDuplicateKeyProblemDetails), ApiErrorCode.StorageDuplicateKey)]
    [JsonSubtypes.KnownSubType(typeof(StorageNotFoundProblemDetails), ApiErrorCode.StorageNotFound)]
    [JsonSubtypes.KnownSubType(typeof(StorageAmbiguityProblemDetails), ApiErrorCode.StorageAmbiguity)]
    [JsonSubtypes.KnownSubType(typeof(StorageForbiddenGarleLiaEnvironmentProblemDetails), ApiErrorCode.StorageForbiddenGarleLiaEnvironment)]
    [JsonSubtypes.KnownSubType(typeof(StorageForbiddenDeviceModelProblemDetails), ApiErrorCode.StorageForbiddenDeviceModel)]

    // Printer
    [JsonSubtypes.KnownSubType(typeof(PrinterProblemDetails), ApiErrorCode.PrinterError)]
    [JsonSubtypes.KnownSubType(typeof(PrinterNotFoundProblemDetails), ApiErrorCode.PrinterNotFound)]
    [JsonSubtypes.KnownSubType(typeof(PrintReceiptProblemDetails), ApiErrorCode.PrintReceiptError)]
    [JsonSubtypes.KnownSubType(typeof(PrinterNotReadyProblemDetails), ApiErrorCode.PrinterNotReady)]

    // License
    [JsonSubtypes.KnownSubType(typeof(LicenseProblemDetails), ApiErrorCode.LicenseError)]
    [JsonSubtypes.KnownSubType(typeof(LicenseInvalidProblemDetails), ApiErrorCode.LicenseInvalidError)]

    // QR payment
    [JsonSubtypes.KnownSubType(typeof(QrPaymentProblemDetails), ApiErrorCode.QrPaymentError)]
    [JsonSubtypes.KnownSubType(typeof(QrPaymentInitializationProblemDetails), ApiErrorCode.QrPaymentInitializationError)]
    [JsonSubtypes.KnownSubType(typeof(QrPaymentNotFoundProblemDetails), ApiErrorCode.QrPaymentNotFoundError)]

    // API
    [JsonSubtypes.KnownSubType(typeof(ApiValidationProblemDetails), ApiErrorCode.ValidationError)]
    [JsonSubtypes.KnownSubType(typeof(AuthenticationProblemDetails), ApiErrorCode.Unauthenticated)]
    public interface IApiProblemDetails
        : IProblemDetails
    {
        // Declared as a compile-time constant on the interface, which lets it appear in the
        // attribute arguments above.
        internal const string JsonCodePropertyName = "code";

        string TraceId { get; set; }

        /// <summary>
        /// Error code returned by the API that can be referenced and looked up in the documentation later.
        /// </summary>
        [JsonProperty(JsonCodePropertyName)]
        ApiErrorCode? Code { get; set; }
    }
}
