/*
 * Contract for backing up a database through a connection, either returning the backup file or
 * backing up and uploading.
 */
using System.Data.Common;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Expose.Net.Database
{
    public interface IDatabaseService
    {
        Task<FileInfo> BackupAsync(DbConnection connection, CancellationToken cancellationToken = default);

        Task BackupAndUploadAsync(DbConnection connection, CancellationToken cancellationToken = default);
    }
}
