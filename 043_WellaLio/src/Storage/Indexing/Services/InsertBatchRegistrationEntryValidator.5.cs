/*
 * Loads small projections of stored registrations, registration requests and registration
 * responses, each into a private carrier class that holds only a few fields. Each query uses
 * Select so only those columns are read, then pulls the whole result into memory with ToListAsync
 * and passes the cancellation token through. The instance methods read from the class's context
 * field. The static generic method instead takes any DbSet whose entity exposes both UUID and
 * OriginUUID. Each carrier also has a Create factory that builds the same shape from an in-memory
 * entry.
 */
namespace WellaLio.Storage.Indexing.Services
{
    using Domain;
    using Domain.Entities;
    using Microsoft.EntityFrameworkCore;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Threading.Tasks;

    internal sealed partial class InsertBatchRegistrationEntryValidator : IInsertBatchRegistrationEntryValidator
    {
        /// <summary>
        /// Generic over any registration set whose type carries both UUID interfaces, so one method
        /// can serve several tables. No filter is applied, so every row is read, and an empty table
        /// gives an empty list.
        /// </summary>
        private static async Task<IEnumerable<RegistrationUuidEntryContext>> GetByUuidAsync<T>(
            DbSet<T> db,
            CancellationToken cancellationToken)
            where T : Registration, IRegistrationUuidQueryableModel, IRegistrationOriginUuidQueryableModel
        {
            // ConfigureAwait(false) lets the code after the await resume without returning to the
            // captured synchronization context.
            var inserted = await db
                .Select(i => new RegistrationUuidEntryContext
                {
                    Id = i.Id,
                    UUID = i.UUID,
                    OriginUUID = i.OriginUUID
                })
                .ToListAsync(cancellationToken)
                .ConfigureAwait(false);
            return inserted;
        }

        /// <summary>
        /// Reads every registration request with its sending count and origin UUID, with no filter,
        /// from the shared context field.
        /// </summary>
        private async Task<IEnumerable<RegistrationRequestSendingCountEntryContext>> GetBy(CancellationToken cancellationToken)
        {
            var inserted = await context
                .RegistrationRequests
                .Select(i => new RegistrationRequestSendingCountEntryContext
                {
                    Id = i.Id,
                    SendingCount = i.SendingCount,
                    OriginUUID = i.OriginUUID
                })
                .ToListAsync(cancellationToken)
                .ConfigureAwait(false);
            return inserted;
        }

        /// <summary>
        /// Pairs a request's Id and OriginUUID with its SendingCount, which is unsigned and so
        /// never negative.
        /// </summary>
        private sealed class RegistrationRequestSendingCountEntryContext
        {
            public int Id { get; set; }

            public uint SendingCount { get; set; }

            public string OriginUUID { get; set; }

            /// <summary>
            /// Copies the same three fields as the query above, but from an in-memory entry instead
            /// of a database row.
            /// </summary>
            internal static RegistrationRequestSendingCountEntryContext Create(RegistrationRequestEntry entry)
            {
                var context = new RegistrationRequestSendingCountEntryContext
                {
                    Id = entry.Id,
                    SendingCount = entry.SendingCount,
                    OriginUUID = entry.OriginUUID
                };
                return context;
            }
        }

        /// <summary>
        /// Reads only each response's Id and RequestUUID, for every stored response.
        /// </summary>
        private async Task<IEnumerable<RegistrationResponseUuidEntryContext>> GetRegistrationResponseAsync(CancellationToken cancellationToken)
        {
            var inserted = await context.RegistrationResponses
                .Include(i => i.Request)
                .Select(i => new RegistrationResponseUuidEntryContext
                {
                    Id = i.Id,
                    RequestUUID = i.RequestUUID
                })
                .ToListAsync(cancellationToken)
                .ConfigureAwait(false);
            return inserted;
        }

        private sealed class RegistrationResponseUuidEntryContext
        {
            public int Id { get; set; }

            public string RequestUUID { get; set; }

            internal static RegistrationResponseUuidEntryContext Create(RegistrationResponseEntry entry)
            {
                var context = new RegistrationResponseUuidEntryContext
                {
                    Id = entry.Id,
                    RequestUUID = entry.RequestUUID
                };
                return context;
            }
        }

        /// <summary>
        /// Fetches only responses whose IsProcessed is true, so the projection can set IsProcessed
        /// to the constant true.
        /// </summary>
        private async Task<IEnumerable<RegistrationResponseIsProcessedEntryContext>> GetRegistrationResponseIsProcessedAsync(
            CancellationToken cancellationToken)
        {
            var inserted = await context.RegistrationResponses
                .Include(i => i.Request)
                .Where(i => i.IsProcessed)
                .Select(i => new RegistrationResponseIsProcessedEntryContext
                {
                    Id = i.Id,
                    RequestUUID = i.RequestUUID,
                    IsProcessed = true
                })
                .ToListAsync(cancellationToken)
                .ConfigureAwait(false);
            return inserted;
        }

        private sealed class RegistrationResponseIsProcessedEntryContext
        {
            public int Id { get; set; }

            public string RequestUUID { get; set; }

            /// <summary>
            /// Nullable, and holds only true or null: the query always writes true, and Create
            /// writes null in place of false.
            /// </summary>
            public bool? IsProcessed { get; set; }

            /// <summary>
            /// For an entry with IsProcessed true this yields true; with false it yields null, not
            /// false, matching the query's output, which never contains false.
            /// </summary>
            internal static RegistrationResponseIsProcessedEntryContext Create(RegistrationResponseEntry entry)
            {
                var context = new RegistrationResponseIsProcessedEntryContext
                {
                    Id = entry.Id,
                    RequestUUID = entry.RequestUUID,
                    IsProcessed = entry.IsProcessed ? true : (bool?)null
                };
                return context;
            }
        }
    }
}
