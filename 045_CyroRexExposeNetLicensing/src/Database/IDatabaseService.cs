/*
 * Contract for backing up a database through a DbConnection, either to a file returned as FileInfo
 * or backed up and uploaded.
 */
using System.Data.Common;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Expose.Net.Licensing.Database;

public interface IDatabaseService
{
    Task<FileInfo> BackupAsync(DbConnection connection, CancellationToken cancellationToken = default);

    Task BackupAndUploadAsync(DbConnection connection, CancellationToken cancellationToken = default);
}
