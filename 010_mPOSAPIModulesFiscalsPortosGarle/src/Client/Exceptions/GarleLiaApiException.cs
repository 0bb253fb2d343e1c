/*
 * Defines the exception raised when the fiscal server rejects a request, either through an HTTP
 * error response or through an error carried inside a receipt result. It also defines an extension
 * that turns such a result error into this exception.
 */
using Microsoft.Extensions.Logging;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs;
using WellaLio;
using WellaLio.Core.Data;
using System;
using System.Runtime.Serialization;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.Exceptions
{
    [Serializable]
    public class GarleLiaApiException : Exception
    {
        /// <summary>
        /// Set only by the message-and-problem-details constructor; every other constructor leaves
        /// it null.
        /// </summary>
        public ProblemDetails ProblemDetails { get; }

        public GarleLiaApiException() : this(GetMessage())
        {
        }

        public GarleLiaApiException(String message) : base(message)
        {
        }

        public GarleLiaApiException(String message, ProblemDetails problemDetails) : base(message)
        {
            ProblemDetails = problemDetails;
        }

        public GarleLiaApiException(GarleLiaError error) : base(GetMessage(error))
        {
        }

        public GarleLiaApiException(String message, Exception innerException) : base(message, innerException)
        {
        }

        protected GarleLiaApiException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
        }

        /// <summary>
        /// Adds nothing beyond the base data, so ProblemDetails is not carried through
        /// serialization and is null after the protected constructor runs.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Starts from the fixed server text, and for an error appends " Chyba {code}:" when a code
        /// exists, then the error message. For code 42 and message X the text ends in "Chyba 42:
        /// X"; without a code only " X" is appended.
        /// </summary>
        private static String GetMessage(GarleLiaError error = null)
        {
            var message = $"Portos GarleLia server nebol schopný spracovať požiadavku.";

            if (error != null)
            {
                if (error.Code != null)
                {
                    message += $" Chyba {error.Code}:";
                }

                message += $" {error.Message}";
            }

            return message;
        }
    }

    public static class RegisterReceiptResultExtensions
    {
        /// <summary>
        /// Lets callers of RegisterReceiptAsync turn a result that carries an error into an
        /// exception; a result without an error passes through silently.
        /// </summary>
        public static void EnsureAccepted(this RegisterReceiptResult self)
        {
            if (self.Error != null)
            {
                throw new GarleLiaApiException(self.Error);
            }
        }
    }
}
