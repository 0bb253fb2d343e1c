/*
 * Record-level identity store. It finds records by an IdentityRecordFilter, returning either all
 * matches or the latest ones, finds the latest record for one cash register code, and raises
 * IdentityInserted with an IdentityRecord. IIdentityManager exposes the matching lookups over
 * Identity instead of IdentityRecord.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;

namespace WellaLio.Core.Services
{
    public interface IIdentityRecordRepository
    {
        event EventHandler<IdentityRecord> IdentityInserted;

        Task<IReadOnlyList<IdentityRecord>> FindIdentitiesAsync(IdentityRecordFilter filter, CancellationToken cancellationToken);

        Task<IReadOnlyList<IdentityRecord>> FindLatestIdentitiesAsync(IdentityRecordFilter filter, CancellationToken cancellationToken);

        Task<IdentityRecord> FindLatestIdentityAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);

        // Do NOT use, for internal repository purposes only.
        // Use IIdentityManager.AddIdentityAsync() instead.
        Task InsertAsync(IdentityRecord record, CancellationToken cancellationToken);
    }
}
