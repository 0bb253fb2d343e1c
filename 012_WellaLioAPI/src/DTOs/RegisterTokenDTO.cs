/*
 * Builds an API view of an IRegisterToken from its request context, an optional typed result, an
 * optional error and its state. Two static helpers translate the result and the error. Each helper
 * returns null when the token has none, so a token without a result or error leaves those
 * properties null.
 */
using System;
using WellaLio.API.DTOs.Queries;
using WellaLio.API.Extensions;

namespace WellaLio.API.DTOs
{
    public sealed class RegisterTokenDTO
    {
        public RegisterTokenDTO() { }

        public RegisterTokenDTO(IRegisterToken registerToken)
        {
            if (registerToken is null) throw new ArgumentNullException(nameof(registerToken));

            // The current request context is preferred, and the original one is used only when it
            // is null. If both are null, the context DTO's constructor throws
            // ArgumentNullException.
            RequestContext = new RegisterTokenRequestContextDTO(registerToken.RequestContext ?? registerToken.OriginalRequestContext);
            Result = CreateResult(registerToken.Result);
            Error = CreateError(registerToken.LastError);
            State = registerToken.State;
        }

        public RegisterTokenRequestContextDTO RequestContext { get; set; }
        public RegisterTokenResultDTO Result { get; set; }
        public RegisterTokenErrorDTO Error { get; set; }
        public RegisterState State { get; set; }


        /// <summary>
        /// Maps a result to the DTO subtype matching its runtime type. Any other RegistrationResult
        /// subtype throws ArgumentOutOfRangeException, so a new result type needs its own case
        /// here.
        /// </summary>
        private static RegisterTokenResultDTO CreateResult(RegistrationResult result)
        {
            switch (result)
            {
                case null:
                    return null;
                case ReceiptRegistrationResult receiptRegistrationResult:
                    return new RegisterTokenReceiptResultDTO(receiptRegistrationResult);
                case LocationRegistrationResult locationRegistrationResult:
                    return new RegisterTokenLocationResultDTO(locationRegistrationResult);
                default:
                    throw new ArgumentOutOfRangeException(nameof(result));
            }
        }

        private static RegisterTokenErrorDTO CreateError(Exception ex)
        {
            if (ex is null)
                return null;

            // Any exception yields at least its Message.
            var error = new RegisterTokenErrorDTO
            {
                Message = ex.Message,
            };

            // Only registration exceptions carry an garleLia error code. For other exceptions only
            // the message is reported.
            if (ex is GarleLiaRegistrationException registrationException)
                error.GarleLiaErrorCode = registrationException.GarleLiaError.Code;

            return error;
        }
    }
}
