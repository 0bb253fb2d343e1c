/*
 * Narrows registration requests by their Response. Processed needs a response with IsProcessed
 * set, and Failed needs a response without it. Unfinished needs no response at all, and
 * Unprocessed covers both of those last two cases. A null status leaves the query unchanged.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;
using WellaLio.Infrastructure.Storage.Core.Extensions;
using WellaLio.Storage.Indexing.Domain.Helpers;

namespace WellaLio.Storage.Indexing.Domain.Entities.Extensions
{
    internal static partial class QueryableExtensions
    {
        public static IQueryable<RegistrationRequest> WithRequestProcessStatus(this IQueryable<RegistrationRequest> self, RegistrationRecordProcessStatus? processStatus)
        {
            if (processStatus.HasValue)
            {

                // Every branch includes Response, so the returned requests have it loaded as well
                // as being filtered on it.
                switch (processStatus)
                {
                    case RegistrationRecordProcessStatus.Processed:
                        self = self
                            .Include(i => i.Response)
                            .Where(m => m.Response != null && m.Response.IsProcessed);
                        break;
                    case RegistrationRecordProcessStatus.Unprocessed:
                        self = self
                            .Include(i => i.Response)
                            .Where(m => m.Response == null || !m.Response.IsProcessed);
                        break;
                    case RegistrationRecordProcessStatus.Unfinished:
                        self = self
                           .Include(i => i.Response)
                           .Where(m => m.Response == null);
                        break;
                    case RegistrationRecordProcessStatus.Failed:
                        self = self
                           .Include(i => i.Response)
                           .Where(m => m.Response != null && !m.Response.IsProcessed);
                        break;
                    default:
                        // Any other enum value throws, so a new status needs its own case here
                        // before callers can pass it.
                        throw new NotImplementedException();
                }
            }

            return self;
        }
    }
}
