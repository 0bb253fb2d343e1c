/*
 * Builds receipt-registration results from an envelope that RegisterReceiptOperation received.
 * Create looks at the fault flag and produces either a deserialized RegisterReceiptResponse or a
 * fault exception, paired with the originating request and envelope.
 */
using ChduLite.Initialization;
using Messages;
using WellaLioClient;
using WellaLioClient.DTOs;
using System;
using System.ServiceModel;

namespace Assertions
{
    internal sealed class RegisterReceiptResult2 : OperationResult<RegisterReceiptResponse>, IResult<RegisterReceiptResponse>
    {
        internal RegisterReceiptResult2(RegisterReceiptOperation request, ResponseEnvelope envelope, RegisterReceiptResponse result)
            : base(request, envelope, result) { }

        internal RegisterReceiptResult2(RegisterReceiptOperation request, ResponseEnvelope envelope, FaultException error)
            : base(request, envelope, error) { }

        /// <summary>
        /// Used by RegisterReceiptOperation.ExecuteAsync right after the reply arrives. A null
        /// request is rejected later by the base constructor.
        /// </summary>
        public static RegisterReceiptResult2 Create(RegisterReceiptOperation request, ResponseEnvelope envelope)
        {
            if (envelope is null)
            {
                throw new ArgumentNullException(Strings.bi());
            }

            RegisterReceiptResult2 result;

            // The success branch deserializes the body. A fault envelope is never deserialized as
            // a response.
            if (!envelope.IsFault)
            {
                RegisterReceiptResponse response = envelope.DeserializeBody<RegisterReceiptResponse>();
                result = new RegisterReceiptResult2(request, envelope, response);
            }
            else
            {
                GarleLiaFaultException fault = envelope.CreateFaultException();
                // Casting to FaultException selects the error overload of the constructor.
                result = new RegisterReceiptResult2(request, envelope, (FaultException)fault);
            }

            return result;
        }
    }
}
