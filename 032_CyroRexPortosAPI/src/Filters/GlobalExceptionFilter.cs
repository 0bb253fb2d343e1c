/*
 * Turns any unhandled exception seen by MVC filters into an ObjectResult that holds an HttpError
 * and a matching HTTP status, then logs the exception and marks it handled. OnException chooses
 * the level of error detail from the hosting environment. The nested context maps the exception
 * type to a status and a factory call, and OnException copies both onto the result.
 */
using System;
using System.Net;
using System.Security.Authentication;
using System.Web.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;
using CyroRex.mPOS.Core.Exceptions;
using CyroRex.Portos.API.Factories;

namespace CyroRex.Portos.API.Filters
{
    public class GlobalExceptionFilter : IExceptionFilter
    {
        private readonly IHostingEnvironment hostingEnvironment;
        private readonly ILogger logger;

        public GlobalExceptionFilter(IHostingEnvironment hostingEnvironment, ILoggerFactory loggerFactory)
        {
            this.hostingEnvironment = hostingEnvironment ?? throw new ArgumentNullException(nameof(hostingEnvironment));

            if (loggerFactory == null) throw new ArgumentNullException(nameof(loggerFactory));

            logger = loggerFactory.CreateLogger<GlobalExceptionFilter>();
        }

        public void OnException(ExceptionContext exceptionContext)
        {
            // Error detail, such as exception messages for unmapped exceptions and stack traces,
            // is sent only in the Development environment.
            var includeErrorDetail = hostingEnvironment.IsDevelopment();
            var context = ErrorResponseMessageContext.Create(exceptionContext, includeErrorDetail);
            
            exceptionContext.Result = new ObjectResult(context.HttpError) 
            {
                StatusCode = (int)context.HttpStatusCode
            };
            
            // Every exception is logged at Error level, including the expected 401 and 403 cases.
            logger.LogError(exceptionContext.Exception, exceptionContext.Exception.Message);
            
            // Marking the exception handled stops it from propagating further, so the result set
            // above becomes the response.
            exceptionContext.ExceptionHandled = true;
        }

        private class ErrorResponseMessageContext
        {
            private ErrorResponseMessageContext(HttpError httpError, HttpStatusCode httpStatusCode)
            {
                HttpError = httpError;
                HttpStatusCode = httpStatusCode;
            }

            public HttpError HttpError { get; }
            public HttpStatusCode HttpStatusCode { get; }

            public static ErrorResponseMessageContext Create(ExceptionContext context, bool includeErrorDetail)
            {
                HttpError httpError = null;
                // The status starts at 500 and is changed only by a matching case.
                var httpStatusCode = HttpStatusCode.InternalServerError;

                // Cases match by runtime type, in order, so a derived type lands in the first case
                // it inherits from. For example, ObjectDisposedException is an
                // InvalidOperationException and so gets 403.
                switch (context.Exception)
                {
                    case UnauthenticatedException ex:
                        httpStatusCode = HttpStatusCode.Unauthorized;
                        // Resolves to the UnauthenticatedException overload, which gives
                        // ErrorCodes.Unauthenticated with status 401.
                        httpError = HttpErrorFactory.Create(ex, includeErrorDetail);
                        break;
                    case UnauthorizedException ex:
                        httpStatusCode = HttpStatusCode.Forbidden;
                        httpError = HttpErrorFactory.CreateUnauthorized(ex, includeErrorDetail);
                        break;
                    case AuthenticationException ex:
                        httpStatusCode = HttpStatusCode.Unauthorized;
                        // AuthenticationException is answered with 401 but carries
                        // ErrorCodes.Unauthorized.
                        httpError = HttpErrorFactory.Create(ex, includeErrorDetail);
                        break;
                    case ResourceLockedException ex:
                        httpStatusCode = HttpStatusCode.Forbidden;
                        httpError = HttpErrorFactory.Create(ex, includeErrorDetail);
                        break;
                    case InvalidOperationException ex:
                        httpStatusCode = HttpStatusCode.Forbidden;
                        // InvalidOperationException has no typed overload, so it gets
                        // ErrorCodes.Unspecified, status 403 and the exception's own message.
                        httpError = HttpErrorFactory.Create(ex, includeErrorDetail);
                        break;
                    case FiscalException ex:
                        httpStatusCode = HttpStatusCode.Forbidden;
                        httpError = HttpErrorFactory.Create(ex, includeErrorDetail);
                        break;
                }

                // Exceptions not matched above, or cases that produced no error, get a generic
                // error with status 500 and ErrorCodes.Unspecified.
                if (httpError == null)
                {
                    httpError = HttpErrorFactory.CreateUnexpected(context.Exception, includeErrorDetail);
                }


                return new ErrorResponseMessageContext(httpError, httpStatusCode);
            }
        }
    }
}
