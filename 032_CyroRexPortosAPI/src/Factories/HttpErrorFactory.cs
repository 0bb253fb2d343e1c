/*
 * Builds HttpError response bodies, each stamped with an ErrorCodes value through SetErrorCode.
 * The exception-based overloads funnel into Create(ErrorCodes, Exception, bool), which takes the
 * message from the exception. The message-based ones use fixed ApiErrorMessages text, and the
 * ModelStateDictionary overload nests validation errors through SetModelState. The typed overloads
 * choose the code by the exception's compile-time type, so a caller holding only an Exception gets
 * ErrorCodes.Unspecified.
 */
using System;
using System.Security.Authentication;
using System.Web.Http;
using global::mPOS.API.Bundle.Messages;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using CyroRex.mPOS.API.Infrastructure.Extensions;
using CyroRex.mPOS.API.Infrastructure.Resources;
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.Exceptions;
using CyroRex.Portos.API.Extensions;

namespace CyroRex.Portos.API.Factories
{
    internal static class HttpErrorFactory
    {
        public static HttpError Create(Exception ex, bool includeErrorDetail)
        {
            return Create(ErrorCodes.Unspecified, ex, includeErrorDetail);
        }

        /// <summary>
        /// Throws ArgumentNullException on a null exception. The chosen code is written after
        /// construction, so it is present on every error this method returns.
        /// </summary>
        public static HttpError Create(ErrorCodes errorCode, Exception ex, bool includeErrorDetail)
        {
            // HttpError(ex, includeErrorDetail) adds exception details such as the stack trace
            // only when includeErrorDetail is true.
            if (ex == null) throw new ArgumentNullException(nameof(ex));
            
            // Message is set from the exception whatever includeErrorDetail is: the exceptions that
            // are mapped to a status carry a message for the user. CreateUnexpected takes the others.
            var httpError = new HttpError(ex, includeErrorDetail)
            {
                Message = ex.Message
            };

            httpError.SetErrorCode(errorCode);
            
            return httpError;
        }

        /// <summary>
        /// For an exception that no case maps: its message may tell of internals, so it reaches the
        /// client only when error detail is on; otherwise HttpError's generic message is sent.
        /// </summary>
        public static HttpError CreateUnexpected(Exception ex, bool includeErrorDetail)
        {
            if (includeErrorDetail) return Create(ex, true);
            // Passing false keeps exception details out, and no Message override is set.
            var httpError = new HttpError(ex, false);
            httpError.SetErrorCode(ErrorCodes.Unspecified);
            return httpError;
        }

        public static HttpError Create(ErrorCodes errorCode, string message)
        {
            var httpError = new HttpError(message);
            httpError.SetErrorCode(errorCode);
            return httpError;
        }

        public static HttpError Create(ResourceLockedException ex, bool includeErrorDetail)
        {
            return Create(ErrorCodes.ResourceLocked, ex, includeErrorDetail);
        }

        public static HttpError Create(AuthenticationException ex, bool includeErrorDetail)
        {
            // An AuthenticationException is reported with ErrorCodes.Unauthorized, the same code
            // as UnauthorizedException.
            return CreateUnauthorized(ex, includeErrorDetail);
        }

        public static HttpError Create(UnauthenticatedException ex, bool includeErrorDetail)
        {
            return CreateUnauthenticated(ex, includeErrorDetail);
        }

        public static HttpError Create(UnauthorizedException ex, bool includeErrorDetail)
        {
            return CreateUnauthorized(ex, includeErrorDetail);
        }

        public static HttpError CreateUnauthenticated()
        {
            // The parameterless forms need no exception and use the resource text from
            // ApiErrorMessages.
            return Create(ErrorCodes.Unauthenticated, ApiErrorMessages.Unauthenticated);
        }

        private static HttpError CreateUnauthenticated(Exception ex, bool includeErrorDetail)
        {
            return Create(ErrorCodes.Unauthenticated, ex, includeErrorDetail);
        }
        
        public static HttpError CreateUnauthorized()
        {
            return Create(ErrorCodes.Unauthorized, ApiErrorMessages.Unauthorized);
        }

        public static HttpError CreateUnauthorized(Exception ex, bool includeErrorDetail)
        {
            return Create(ErrorCodes.Unauthorized , ex, includeErrorDetail);
        }

        public static HttpError CreateNotFound()
        {
            return CreateNotFound(ApiErrorMessages.ResourceNotFound);
        }

        /// <summary>
        /// Not-found errors carry ErrorCodes.Unspecified; no dedicated code is used.
        /// </summary>
        public static HttpError CreateNotFound(string message)
        {
            return Create(ErrorCodes.Unspecified, message);
        }

        public static HttpError CreateLicenceHasExpired()
        {
            return Create(ErrorCodes.LicenceExpired, ApiErrorMessages.ExpiredLicence);
        }

        public static HttpError CreateLicenceIsInvalid()
        {
            // Shares ErrorCodes.LicenceExpired with the expired case, so only the message tells
            // the two apart.
            return Create(ErrorCodes.LicenceExpired, ApiErrorMessages.LicenceInvalid);
        }

        /// <summary>
        /// Throws through SetModelState when modelState is null or valid. The top-level message is
        /// the validation-failed text and the code is ErrorCodes.ValidationFailed. The per-key
        /// errors sit under the model-state key.
        /// </summary>
        public static HttpError Create(ModelStateDictionary modelState, bool includeErrorDetail)
        {
            var httpError = new HttpError
            {
                Message = Messages.ValidationFailed
            };

            httpError.SetModelState(modelState, includeErrorDetail);
            httpError.SetErrorCode(ErrorCodes.ValidationFailed);
            
            return httpError;
        }
    }
}
