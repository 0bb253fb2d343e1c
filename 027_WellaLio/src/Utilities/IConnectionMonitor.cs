using WellaLio.Core.Services;

namespace Utilities;

/// <summary>
/// The connection of a record repository to its storage: its state, the last error and the
/// events raised when either changes (the record repository connection under the name the
/// storage devices use).
/// </summary>
internal interface IConnectionMonitor : IRecordRepositoryConnection
{
}
