/*
 * Turns a WCF fault into the core registration exception, keeping the original fault as the inner
 * exception. When the fault is the client library's GarleLia fault, its message and error code
 * become a GarleLiaError attached to the new exception.
 */
using System;
using System.ServiceModel;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;
using WellaLioClient.Exceptions;
using GarleLiaRegistrationException = WellaLio.Core.Exceptions.GarleLiaRegistrationException;

namespace Mapping
{
    internal static class FaultMapper
    {
        public static GarleLiaRegistrationException ToRegistrationException(this FaultException exception)
        {
            if (exception == null) throw new ArgumentNullException(nameof(exception));

            GarleLiaRegistrationException garleLiaException;

            if (exception is GarleLiaFaultException garleLiaClientException)
            {
                var error = new GarleLiaError(garleLiaClientException.Message, garleLiaClientException.ErrorCode);
                garleLiaException = new GarleLiaRegistrationException(garleLiaClientException.Message, error, garleLiaClientException);
            }
            else
            {
                // Any other fault keeps only its message; the cast selects the constructor
                // overload that takes an optional error.
                garleLiaException = new GarleLiaRegistrationException(exception.Message, (GarleLiaError?)null, exception);
            }

            return garleLiaException;
        }
    }
}
