/*
 * Problem details for a storage that already holds a receipt with identical identifiers:
 * ApiErrorCode.StorageDuplicateKey and HTTP 500. There is no exception constructor, so callers set
 * CashRegisterCode and Key directly.
 */
namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class StorageDuplicateKeyProblemDetails
        : ApiProblemDetails
    {
        public StorageDuplicateKeyProblemDetails()
        {
            Title = "Duplicitný identifikátor";
            Code = ApiErrorCode.StorageDuplicateKey;
            Status = 500;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-403-storageduplicatekey";
        }

        public string CashRegisterCode { get; set; } = null!;
        public StorageDuplicateKey Key { get; set; } = null!;
    }

    /// <summary>
    /// Pairs the kind of clashing key with its value, typed as object so any key type fits.
    /// </summary>
    public sealed class StorageDuplicateKey
    {
        public DuplicateKey Name { get; set; }
        public object Value { get; set; } = null!;
    }
}
