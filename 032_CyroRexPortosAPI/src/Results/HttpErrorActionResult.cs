/*
 * Base for action results that answer with an HttpError body and a fixed status code. Subclasses
 * supply only the error through CreateHttpError. The sealed ExecuteResultAsync builds a
 * compatibility HttpRequestMessage for the current request and turns the error into an error
 * response with StatusCode. It then wraps that response in a ResponseMessageResult and passes it
 * to the ObjectResult executor taken from request services.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.WebApiCompatShim;
using Microsoft.Extensions.DependencyInjection;

namespace CyroRex.Portos.API.Results
{
    public abstract class HttpErrorActionResult : ActionResult
    {
        protected abstract HttpError CreateHttpError(ActionContext context);


        public HttpErrorActionResult(HttpStatusCode statusCode)
        {
            StatusCode = statusCode;
        }


        public HttpStatusCode StatusCode { get; }


        public sealed override Task ExecuteResultAsync(ActionContext context)
        {
            var executor = context.HttpContext.RequestServices.GetRequiredService<IActionResultExecutor<ObjectResult>>();

            var httpError = CreateHttpError(context);
            var request = context.HttpContext.GetHttpRequestMessage();
            var errorResponse = request.CreateErrorResponse(StatusCode, httpError);
            var result = new ResponseMessageResult(errorResponse);

            return executor.ExecuteAsync(context, result);
        }
    }
}
