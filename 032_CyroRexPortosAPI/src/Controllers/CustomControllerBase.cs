/*
 * Provides a base for API controllers that exposes the caller as a PortosPrincipal. It also
 * replaces NotFound, Unauthorized and BadRequest with results whose bodies are HttpError objects
 * built by HttpErrorFactory.
 */
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Web.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.WebApiCompatShim;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Portos.API.Factories;
using CyroRex.Portos.API.Results;

namespace CyroRex.Portos.API.Controllers
{
	public abstract class CustomControllerBase : ControllerBase
	{
		protected PortosPrincipal Principal
		{
			get
			{
				// An existing PortosPrincipal is reused. Otherwise a new one is built on each
				// access from only the claims principal's PortosIdentity identities. The anonymous
				// principal is the fallback.
				if (User is PortosPrincipal principal)
					return principal;
				if (User is ClaimsPrincipal claimsPrincipal)
					return new PortosPrincipal(claimsPrincipal.Identities.OfType<PortosIdentity>());
				return PortosPrincipal.CreateAnonymous();
			}
		}

		protected new IActionResult NotFound()
		{
			return new NotFoundResultEx();
		}

		protected IActionResult NotFound(string message)
		{
			return new NotFoundResultEx(message);
		}

		public IActionResult Unauthorized()
		{
			var error = HttpErrorFactory.CreateUnauthorized();
			// The response is created through the compatibility shim's HttpRequestMessage, so the
			// error is written as an HttpError response.
			var responseMessage = HttpContext.GetHttpRequestMessage().CreateErrorResponse(System.Net.HttpStatusCode.Unauthorized, error);
			return new ResponseMessageResult(responseMessage);
		}

		public IActionResult BadRequest(ModelStateDictionary modelState)
		{
			var error = HttpErrorFactory.Create(modelState, true);
			var responseMessage = HttpContext.GetHttpRequestMessage().CreateErrorResponse(System.Net.HttpStatusCode.BadRequest, error);
			return new ResponseMessageResult(responseMessage);
		}
	}
}
