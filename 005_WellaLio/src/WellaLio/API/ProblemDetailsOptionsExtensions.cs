/*
 * Translates exceptions raised while serving API requests into RFC 7807 problem-details responses
 * by registering one factory per exception type on the options' mapping table.
 * ConfigureDefaultMappings only registers delegates and runs none of them, so it must be called
 * while the options are configured. Most entries wrap the exception in a matching problem-details
 * type. A few entries are registered with a condition, inspect inner exceptions, or also write a
 * response header. The list ends with an entry for Exception itself.
 */
using System.Text;
using WellaLio.API.Authentication;
using WellaLio.API.DTOs;
using WellaLio.API.DTOs.ProblemDetails;
using WellaLio.API.Serialization;
using WellaLio.Validation;
using CyroRex.RFC7807.AspNetCore;

namespace WellaLio.API;

public static class ProblemDetailsOptionsExtensions
{
    public static void ConfigureDefaultMappings(this ProblemDetailsOptions adapter)
    {
        // Authentication failures also set the WWW-Authenticate response header to the exception's
        // scheme. The header is left untouched when the scheme is null.
        adapter.Mapping.Map<AuthenticationException>(
            (ex, httpContext) =>
            {
                if(ex.AuthenticationScheme is not null)
                {
                    httpContext.Response.Headers[Microsoft.Net.Http.Headers.HeaderNames.WWWAuthenticate] = ex.AuthenticationScheme;
                }

                return new AuthenticationProblemDetails(ex);
            });
        adapter.Mapping.Map<GarleLiaEnvironmentMismatchException>(ex => new GarleLiaEnvironmentMismatchProblemDetails(ex));
        adapter.Mapping.Map<StorageForbiddenGarleLiaEnvironmentException>(ex => new StorageForbiddenGarleLiaEnvironmentProblemDetails(ex));
        adapter.Mapping.Map<StorageForbiddenDeviceModelException>(ex => new StorageForbiddenDeviceModelProblemDetails(ex));
        adapter.Mapping.Map<CertificateExpiredException>(ex => new CertificateExpiredProblemDetails(ex));
        adapter.Mapping.Map<CertificateNotFoundException>(ex => new CertificateNotFoundProblemDetails(ex));
        adapter.Mapping.Map<CertificateException>(ex => new CertificateProblemDetails(ex));
        adapter.Mapping.Map<ClientLockedException>(ex => new ClientLockedProblemDetails(ex));
        adapter.Mapping.Map<DICMismatchStorageException>(ex => new StorageDicMismatchProblemDetails(ex));
        adapter.Mapping.Map<LicenseException>(ex => new LicenseProblemDetails(ex));
        adapter.Mapping.Map<LicenseInvalidException>(ex => new LicenseInvalidProblemDetails(ex));

        // Only an InvalidOperationException whose InnerException is a ValidationException is
        // handled here. The condition in the last argument is what makes the cast and the
        // null-forgiving operator inside hold.
        adapter.Mapping.Map<InvalidOperationException>(
            ex =>
                {
                    return new ApiValidationProblemDetails((ValidationException)ex.InnerException!);
                },
                (ex, _) => ex.InnerException is ValidationException);
        // An AggregateException holding options validation failures becomes a 500 response. The
        // condition guarantees at least one OptionsValidationException, so First() finds one, and
        // only that first one is reported.
        adapter.Mapping.Map<AggregateException>(
            ex =>
                {
                    var optionException = ex.InnerExceptions.OfType<Microsoft.Extensions.Options.OptionsValidationException>().First();

                    var messageBuilder = new StringBuilder($"Options of type {optionException.OptionsType} is invalid");
                    // For options type T with failures A and B, the detail is "Options of type T
                    // is invalid: ", then a line " - A" and a line " - B". With no failures it
                    // ends "is invalid." instead.
                    if (optionException.Failures.Any())
                    {
                        messageBuilder.AppendLine(": ");

                        foreach (var failure in optionException.Failures)
                        {
                            messageBuilder.AppendLine($" - {failure}");
                        }
                    }
                    else
                    {
                        messageBuilder.Append(".");
                    }

                    return new ApiProblemDetails
                    {
                        Title = "Neplatný konfiguračný objekt",
                        Code = ApiErrorCode.GeneralError,
                        Status = 500,
                        Type = "https://docs.example/webapi/apierrorcodes.html#-100-generalerror",
                        Detail = messageBuilder.ToString(),
                    };
                },
                (ex, _) => ex.InnerExceptions.Any(i => i is Microsoft.Extensions.Options.OptionsValidationException));
        // Other aggregates holding ValidationExceptions are merged into one field-to-messages
        // dictionary. Errors are grouped by field name and their message arrays concatenated, so
        // {Name:[a]} and {Name:[b], Age:[c]} give {Name:[a,b], Age:[c]}. Inner exceptions of other
        // types are ignored.
        adapter.Mapping.Map<AggregateException>(
            ex =>
                {
                    return new ApiValidationProblemDetails(
                        ex.InnerExceptions.OfType<ValidationException>()
                            .SelectMany(e => e.ToDictionary())
                            .GroupBy(i => i.Key)
                            .ToDictionary(i => i.Key, i => i.SelectMany(j => j.Value).ToArray()));
                },
                (ex, _) => ex.InnerExceptions.Any(i => i is ValidationException));
        // Duplicate-key storage errors report the cash register code, the conflicting key and the
        // exception message. The switch tests its arms top to bottom, so each of the three named
        // exception types gets its own value conversion. Any other duplicate-key exception falls
        // to the discard arm, which passes Key and Value through as they are.
        adapter.Mapping.Map<DuplicateKeyStorageException>(ex => new StorageDuplicateKeyProblemDetails
        {
            CashRegisterCode = ex.CashRegisterCode,
            Key = ex switch
            {
                DuplicateReceiptRegistrationRequestReceiptIdStorageException idException => new StorageDuplicateKey
                {
                    Name = idException.Key,
                    Value = idException.Value.HasValue
                        ? new ReceiptNumberIdDTO(idException.Value.Value)
                        : null,
                },
                DuplicateRegistrationRequestExternalIdStorageException externalIdException => new StorageDuplicateKey
                {
                    Name = externalIdException.Key,
                    Value = externalIdException.Value?.ToString(),
                },
                DuplicateRegistrationRequestIdStorageException idException => new StorageDuplicateKey
                {
                    Name = idException.Key,
                    Value = idException.Value?.ToString(),
                },
                _ => new StorageDuplicateKey
                {
                    Name = ex.Key,
                    Value = ex.Value,
                },
            },
            Detail = ex.Message,
        });
        adapter.Mapping.Map<IdentityNotFoundException>(ex => new IdentityNotFoundProblemDetails(ex));
        adapter.Mapping.Map<InvalidReceiptNumberException>(ex => new InvalidReceiptNumberProblemDetails(ex));
        adapter.Mapping.Map<InvalidTimeException>(ex => new InvalidTimeProblemDetails(ex));
        adapter.Mapping.Map<PrinterNotFoundException>(ex => new PrinterNotFoundProblemDetails(ex));
        adapter.Mapping.Map<PrinterNotReadyException>(ex => new PrinterNotReadyProblemDetails(ex));
        adapter.Mapping.Map<PrintReceiptException>(ex => new PrintReceiptProblemDetails(ex));
        adapter.Mapping.Map<PrinterException>(ex => new PrinterProblemDetails(ex));
        adapter.Mapping.Map<ReceiptNotFoundException>(ex => new ReceiptNotFoundProblemDetails(ex));
        adapter.Mapping.Map<StorageNotFoundException>(ex => new StorageNotFoundProblemDetails(ex));
        adapter.Mapping.Map<AmbiguousStorageException>(ex => new StorageAmbiguityProblemDetails(ex));
        adapter.Mapping.Map<StorageInsufficientSpaceException>(ex => new StorageInsufficientSpaceProblemDetails(ex));
        adapter.Mapping.Map<StorageException>(ex => new StorageProblemDetails(ex));
        adapter.Mapping.Map<QrPaymentInitializationException>(ex => new QrPaymentInitializationProblemDetails(ex));
        adapter.Mapping.Map<QrPaymentNotFoundException>(ex => new QrPaymentNotFoundProblemDetails(ex));
        adapter.Mapping.Map<QrPaymentException>(ex => new QrPaymentProblemDetails(ex));
        // Three different ValidationException types are mapped here: the project's own,
        // FluentValidation's and DataAnnotations'. Each one is passed to the
        // ApiValidationProblemDetails constructor.
        adapter.Mapping.Map<ValidationException>(ex => new ApiValidationProblemDetails(ex));
        adapter.Mapping.Map<FluentValidation.ValidationException>(ex => new ApiValidationProblemDetails(ex));
        adapter.Mapping.Map<System.ComponentModel.DataAnnotations.ValidationException>(ex => new ApiValidationProblemDetails(ex));
        // Serialization errors map to a single-field validation response keyed by MemberPath,
        // carrying the exception message. The condition excludes exceptions without a path, which
        // backs the null-forgiving operator on MemberPath.
        adapter.Mapping.Map<JsonDictionarySerializationException>(
            ex =>
            {
                var errors = new Dictionary<string, string[]>();
                errors.Add(ex.MemberPath!, new[] { ex.Message });

                return new ApiValidationProblemDetails(errors);
            },
            (ex, _) => ex.MemberPath is not null);
        // Registered for the base Exception type, so this entry covers every exception type. It is
        // the last entry in the list.
        adapter.Mapping.Map<Exception>(ex => new GeneralProblemDetails(ex));
    }
}
