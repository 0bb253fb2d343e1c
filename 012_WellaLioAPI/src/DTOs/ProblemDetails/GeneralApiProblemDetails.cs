/*
 * Describes a general API error with status 500; the exception constructor first applies these
 * defaults, then copies the exception's message into Detail.
 */
using Microsoft.AspNetCore.Http;
using System;

namespace WellaLio.API.DTOs.ProblemDetails;

internal sealed class GeneralApiProblemDetails : ApiProblemDetails
{
	public GeneralApiProblemDetails() : base()
	{
		Title = "Všeobecná chyba";
		Code = ApiErrorCode.GeneralError;
		Status = StatusCodes.Status500InternalServerError;
		Type = "https://garlelia.example/docs/webapi/apierrorcodes.html#-100-generalerror";
	}

	/// <summary>
	/// Chaining to this() sets title, code, status and type before Detail.
	/// </summary>
	public GeneralApiProblemDetails(Exception ex) : this()
	{
		if (ex is null)
			throw new ArgumentNullException(nameof(ex));

		Detail = ex.Message;
	}
}
