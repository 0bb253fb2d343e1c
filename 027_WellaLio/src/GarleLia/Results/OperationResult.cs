using WellaLio.Core.Data;

namespace GarleLia.Results;

/// <summary>
/// The typed outcome of one registration operation: its result, or the error that ended it.
/// </summary>
internal interface OperationResult<T> : IOperationResult where T : RegistrationResult
{
    new T? Result { get; }

    bool IsSuccessful { get; }
}
