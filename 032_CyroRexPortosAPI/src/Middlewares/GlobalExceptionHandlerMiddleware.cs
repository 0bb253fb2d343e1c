/*
 * Wraps the rest of the pipeline in a try/catch so that any exception thrown downstream is logged
 * and turned into an error response. ErrorResponseMessageContext maps the exception type to an
 * HTTP status and an HttpError body. The body is then written through MVC's ObjectResult executor,
 * so the registered output formatters serialise it as they would an action result. Error detail
 * goes into the body only in the Development environment.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using System;
using CyroRex.Portos.API.Factories;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc;
using System.Security.Authentication;
using CyroRex.mPOS.Core.Exceptions;
using System.Net;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Middlewares
{
    public class GlobalExceptionHandlerMiddleware
    {
        private readonly RequestDelegate next;
        private readonly IHostingEnvironment hostingEnvironment;
        private readonly ILogger<GlobalExceptionHandlerMiddleware> logger;
        /// <summary>
        /// Writes the ObjectResult through MVC's result-execution path, outside any controller
        /// action.
        /// </summary>
        private readonly IActionResultExecutor<ObjectResult> actionExecutor;

        public GlobalExceptionHandlerMiddleware(
           RequestDelegate next,
           IHostingEnvironment hostingEnvironment,
           ILogger<GlobalExceptionHandlerMiddleware> logger,
           IActionResultExecutor<ObjectResult> actionExecutor)
        {
            this.next = next ?? throw new ArgumentNullException(nameof(next));
            this.hostingEnvironment = hostingEnvironment ?? throw new ArgumentNullException(nameof(hostingEnvironment));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.actionExecutor = actionExecutor ?? throw new ArgumentNullException(nameof(actionExecutor));
        }

        public async Task InvokeAsync(HttpContext httpContext)
        {
            try
            {
                await this.next.Invoke(httpContext);
            }
            catch (Exception ex)
            {
                await this.OnExceptionAsync(httpContext, ex);
            }
        }

        private async Task OnExceptionAsync(HttpContext httpContext, Exception exception)
        {
            // Logging happens before the response is built, so the exception is recorded even if
            // writing the error body fails.
            this.logger.LogError(exception, "An unexpected error has occured while requesting the path {path}: {exceptionMessage}.", httpContext.Request.Path, exception.Message);

            var includeErrorDetail = this.hostingEnvironment.IsDevelopment();
            // GetRouteData can return null when the failure happens before routing ran.
            // ActionContext rejects a null RouteData, so an empty one is supplied instead.
            var routeData = httpContext.GetRouteData() ?? new RouteData();

            // No action was selected, so an empty ActionDescriptor satisfies the executor.
            var actionContext = new ActionContext(httpContext, routeData, new ActionDescriptor());

            var ctx = ErrorResponseMessageContext.Create(exception, includeErrorDetail);
            var objectResult = new ObjectResult(ctx.HttpError) { StatusCode = (int)ctx.HttpStatusCode };

            await this.actionExecutor.ExecuteAsync(actionContext, objectResult);
        }
    }

    /// <summary>
    /// Pairs the error body with the status code chosen for one exception.
    /// </summary>
    internal class ErrorResponseMessageContext
    {
        private ErrorResponseMessageContext(System.Web.Http.HttpError httpError, HttpStatusCode httpStatusCode)
        {
            this.HttpError = httpError;
            this.HttpStatusCode = httpStatusCode;
        }

        public System.Web.Http.HttpError HttpError { get; }

        public HttpStatusCode HttpStatusCode { get; }

        /// <summary>
        /// Checks run top to bottom, and the first matching type wins, so a derived exception type
        /// must be tested before any base type it shares with a later branch. Any exception
        /// deriving from InvalidOperationException, for example ObjectDisposedException, also lands
        /// in the 403 branch.
        /// </summary>
        public static ErrorResponseMessageContext Create(Exception exception, bool includeErrorDetail)
        {
            System.Web.Http.HttpError httpError = null;
            // Stays 500 unless one of the type checks below matches.
            var httpStatusCode = HttpStatusCode.InternalServerError;

            if (exception is UnauthenticatedException unauthenticatedException)
            {
                httpStatusCode = HttpStatusCode.Unauthorized;
                httpError = HttpErrorFactory.Create(unauthenticatedException, includeErrorDetail);
            }
            else if (exception is UnauthorizedException)
            {
                httpStatusCode = HttpStatusCode.Forbidden;
                httpError = HttpErrorFactory.CreateUnauthorized(exception, includeErrorDetail);
            }
            else if (exception is AuthenticationException authenticationException)
            {
                httpStatusCode = HttpStatusCode.Unauthorized;
                httpError = HttpErrorFactory.Create(authenticationException, includeErrorDetail);
            }
            else if (exception is ResourceLockedException resourceLockedException)
            {
                httpStatusCode = HttpStatusCode.Forbidden;
                httpError = HttpErrorFactory.Create(resourceLockedException, includeErrorDetail);
            }
            else if (exception is InvalidOperationException)
            {
                httpStatusCode = HttpStatusCode.Forbidden;
                httpError = HttpErrorFactory.Create(exception, includeErrorDetail);
            }
            else if (exception is FiscalException)
            {
                httpStatusCode = HttpStatusCode.Forbidden;
                httpError = HttpErrorFactory.Create(exception, includeErrorDetail);
            }

            // Unmatched exceptions reach this point with status 500 and get the unexpected-error
            // body. For example, an ArgumentException becomes 500 via CreateUnexpected, while an
            // UnauthorizedException becomes 403 via CreateUnauthorized. If a factory call above
            // returned null, its branch's status is kept and this body is used instead.
            if (httpError == null)
            {
                httpError = HttpErrorFactory.CreateUnexpected(exception, includeErrorDetail);
            }

            return new ErrorResponseMessageContext(httpError, httpStatusCode);
        }
    }
}
