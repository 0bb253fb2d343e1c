/*
 * Problem-details body for a duplicate key in storage, with the StorageDuplicateKey code and
 * status 500 set in the constructor. Unlike its sibling types, it takes no exception.
 * CashRegisterCode and Key (a DuplicateKey name with an untyped value) stay null unless assigned.
 */
using FluentValidation;
using Microsoft.AspNetCore.Http;
using WellaLio.API.Application;

namespace WellaLio.API.DTOs
{
    internal sealed class StorageDuplicateKey
    {
        public DuplicateKey Name { get; set; }

        public object Value { get; set; }
    }

    internal sealed class StorageDuplicateKeyApiProblemDetails : ApiProblemDetails
    {
        public StorageDuplicateKeyApiProblemDetails()
        {
            Title = "Duplicitný identifikátor";
            Code = ApiErrorCode.StorageDuplicateKey;
            Status = StatusCodes.Status500InternalServerError;
            Type = "https://docs.example/garlelia/webapi/apierrorcodes.html#-403-storageduplicatekey";
        }

        public string? CashRegisterCode { get; set; }

        public StorageDuplicateKey? Key { get; set; }
    }
}
