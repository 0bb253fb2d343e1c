/*
 * Produces a 404 response whose HttpError can carry a message supplied by the caller.
 */
using System.Net;
using System.Web.Http;
using Microsoft.AspNetCore.Mvc;
using CyroRex.Portos.API.Factories;

namespace CyroRex.Portos.API.Results
{
    public class NotFoundResultEx : HttpErrorActionResult
    {
        public string Message { get; }


        public NotFoundResultEx()
            : base(HttpStatusCode.NotFound)
        {
        }

        public NotFoundResultEx(string message)
            : this()
        {
            Message = message;
        }


        protected override HttpError CreateHttpError(ActionContext context)
        {
            // A null or empty message falls back to the factory overload without a message, so an
            // empty string is never passed on as the error text.
            return !string.IsNullOrEmpty(Message) ? HttpErrorFactory.CreateNotFound(Message) : HttpErrorFactory.CreateNotFound();
        }
    }
}
