/*
 * Turns a WCF FaultException into a GarleLiaRegistrationException whose GarleLiaError is built
 * from the message and error code when the fault is the service's own GarleLiaFaultException.
 */
using System;
using System.ServiceModel;
using WellaLio;
using WellaLioClient;
using WellaLioClient.DTOs;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;

namespace CollectionExtensions
{
    internal static class FaultExceptionExtensions
    {
        public static GarleLiaRegistrationException ToRegistrationException(this FaultException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            GarleLiaRegistrationException exceptionResult;
            // Only service-specific faults carry an error code; any other fault is wrapped with a
            // null GarleLiaError.
            if (exception is WellaLioClient.Exceptions.GarleLiaFaultException faultException)
            {
                var garleLiaError = new GarleLiaError(faultException.Message, faultException.ErrorCode);
                // The original fault is passed as the inner exception, so its type and stack stay
                // reachable from the wrapped exception.
                exceptionResult = new GarleLiaRegistrationException(exception.Message, garleLiaError, exception);
            }
            else
            {
                exceptionResult = new GarleLiaRegistrationException(exception.Message, null, exception);
            }

            return exceptionResult;
        }
    }
}
