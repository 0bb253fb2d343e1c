using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;

namespace GarleLia.Results;

/// <summary>
/// The outcome of one registration operation: its result, or the error that ended it.
/// </summary>
internal interface IOperationResult
{
    RegistrationResult? Result { get; }

    GarleLiaRegistrationException? Error { get; }
}
