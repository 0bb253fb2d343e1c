/*
 * Describes a license error for API responses, also with status 500; the LicenseException overload
 * runs these defaults first, then sets Detail to its message.
 */
using Microsoft.AspNetCore.Http;
using System;

namespace WellaLio.API.DTOs.ProblemDetails;

internal sealed class LicenseApiProblemDetails : ApiProblemDetails
{
	public LicenseApiProblemDetails() : base()
	{
		Title = "Chyba licencie";
		Code = ApiErrorCode.LicenseError;
		Status = StatusCodes.Status500InternalServerError;
		Type = "https://garlelia.example/docs/webapi/apierrorcodes.html#-600-licenseerror";
	}

	public LicenseApiProblemDetails(LicenseException ex) : this()
	{
		// Null is rejected before the message is read.
		if (ex is null)
			throw new ArgumentNullException(nameof(ex));

		Detail = ex.Message;
	}
}
