/*
 * Flattens a register token into a serializable snapshot of its request context, result, last
 * error and state. Private factories build the result and error parts and return null when the
 * token has none. A token with no result yet, or with no recorded error, therefore yields null
 * members rather than an exception.
 */
using JsonSubTypes;
using Newtonsoft.Json;
using System;

namespace WellaLio.API.DTOs;

public sealed class RegisterTokenDTO
{
    public RegisterTokenDTO()
    {

    }

    public RegisterTokenDTO(IRegisterToken registerToken)
    {
        if (registerToken == null) throw new ArgumentNullException(nameof(registerToken));

        // The current request context is preferred, and the original one is used only when it is
        // null. If both are null, the context DTO constructor throws ArgumentNullException.
        RequestContext = new RegisterTokenRequestContextDTO(registerToken.RequestContext ?? registerToken.OriginalRequestContext);

        Result = CreateResult(registerToken.Result);
        Error = CreateError(registerToken.LastError);
        State = registerToken.State;
    }

    public RegisterTokenRequestContextDTO RequestContext { get; set; }
    public RegisterTokenResultDTO Result { get; set; }
    public RegisterTokenErrorDTO Error { get; set; }
    public RegisterState State { get; set; }

    private static RegisterTokenResultDTO CreateResult(RegistrationResult result)
    {
        if (result == null) return null;

        // The result subtype is picked by runtime type, receipt first and then location. Any other
        // non-null subtype throws ArgumentOutOfRangeException.
        if (result is ReceiptRegistrationResult receiptResult)
            return new RegisterTokenReceiptResultDTO(receiptResult);

        if (result is LocationRegistrationResult locationResult)
            return new RegisterTokenLocationResultDTO(locationResult);

        throw new ArgumentOutOfRangeException(nameof(result));
    }

    private static RegisterTokenErrorDTO CreateError(Exception ex)
    {
        if (ex == null) return null;

        // The exception message is always copied, whatever the exception type.
        var error = new RegisterTokenErrorDTO
        {
            Message = ex.Message,
        };

        // Only registration exceptions carry an garleLia error code; for others the code stays null
        // and only the message is kept.
        if (ex is GarleLiaRegistrationException registrationException)
            error.GarleLiaErrorCode = registrationException.GarleLiaError.Code;

        return error;
    }
}
