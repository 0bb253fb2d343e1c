using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;

namespace GarleLia.Results;

/// <summary>
/// A registration operation that is sent when executed and gives its typed outcome.
/// </summary>
internal interface IOperation<T> : IOperation where T : RegistrationResult
{
    new Task<OperationResult<T>> ExecuteAsync(CancellationToken token);
}

/// <summary>
/// A registration operation that is sent when executed.
/// </summary>
internal interface IOperation
{
    Task<IOperationResult> ExecuteAsync(CancellationToken token);
}
