/*
 * Declares an async store of identity records. It offers filtered and full listing, lookup by
 * ORPCode, and saving, and raises an IdentityChanged event that carries a record.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WellaLio;
using WellaLio.Core.Data.Queries;

namespace Utilities
{
	internal interface IIdentityRecordStore
	{
		event EventHandler<IdentityRecord> IdentityChanged;
		Task<IReadOnlyList<IdentityRecord>> FindIdentities(IdentityRecordFilter filter, CancellationToken cancellationToken);
		Task<IReadOnlyList<IdentityRecord>> GetIdentities(CancellationToken cancellationToken);
		/// <summary>
		/// The nullable result means a lookup may yield no identity, so callers must check for
		/// null.
		/// </summary>
		Task<IdentityRecord?> FindIdentity(ORPCode orpCode, CancellationToken cancellationToken);
		Task SaveIdentity(IdentityRecord record, CancellationToken cancellationToken);
	}
}
