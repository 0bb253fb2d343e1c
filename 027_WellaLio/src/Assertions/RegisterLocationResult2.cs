/*
 * Builds location-registration results from a received envelope. Create reads the envelope's fault
 * flag and either deserializes the response body or turns the fault into an exception, then calls
 * the matching base constructor.
 */
using ChduLite.Initialization;
using Messages;
using WellaLioClient;
using WellaLioClient.DTOs;
using System;
using System.ServiceModel;

namespace Assertions
{
    internal sealed class RegisterLocationResult2 : OperationResult<RegisterLocationResponse>, IResult<RegisterLocationResponse>
    {
        internal RegisterLocationResult2(RegisterLocationOperation request, ResponseEnvelope envelope, RegisterLocationResponse result)
            : base(request, envelope, result) { }

        internal RegisterLocationResult2(RegisterLocationOperation request, ResponseEnvelope envelope, FaultException error)
            : base(request, envelope, error) { }

        /// <summary>
        /// The request is not checked here. A null request reaches the base constructor and throws
        /// ArgumentNullException there.
        /// </summary>
        public static RegisterLocationResult2 Create(RegisterLocationOperation request, ResponseEnvelope envelope)
        {
            // Checked before IsFault is read, so a null envelope gives ArgumentNullException
            // instead of a NullReferenceException.
            if (envelope is null)
            {
                throw new ArgumentNullException(Strings.bi());
            }

            RegisterLocationResult2 result;

            if (!envelope.IsFault)
            {
                RegisterLocationResponse response = envelope.DeserializeBody<RegisterLocationResponse>();
                result = new RegisterLocationResult2(request, envelope, response);
            }
            else
            {
                GarleLiaFaultException fault = envelope.CreateFaultException();
                // The cast picks the fault constructor overload, not the response one.
                result = new RegisterLocationResult2(request, envelope, (FaultException)fault);
            }

            return result;
        }
    }
}
