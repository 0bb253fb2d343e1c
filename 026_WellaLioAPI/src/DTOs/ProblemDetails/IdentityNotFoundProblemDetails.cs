/*
 * Problem details for an unknown cash register identity: ApiErrorCode.IdentityNotFound with HTTP
 * 403, plus the exception message and the cash register code it carries.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class IdentityNotFoundProblemDetails
        : ApiProblemDetails
    {
        public IdentityNotFoundProblemDetails()
        {
            Title = "Identita sa nenašla";
            Code = ApiErrorCode.IdentityNotFound;
            Status = 403;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-201-identitynotfound";
        }

        public IdentityNotFoundProblemDetails(IdentityNotFoundException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
            CashRegisterCode = ex.CashRegisterCode;
        }

        /// <summary>
        /// Non-nullable by declaration, but null until set when only the default constructor runs.
        /// </summary>
        public string CashRegisterCode { get; set; } = null!;
    }
}
