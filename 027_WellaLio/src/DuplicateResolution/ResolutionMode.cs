/*
 * Maps a UniqueConstraintException, such as the one ConstraintViolationInterceptor sets, to
 * storage-level exceptions chosen by the violated index name. Any other exception is left
 * untouched. The entity used in messages comes from the exception's single entry, else from the
 * single entry of the save data, else it is null.
 */
using Access;
using Microsoft.EntityFrameworkCore.Diagnostics;
using WellaLio;
using WellaLio.Storage.Indexing;
using WellaLio.Storage.Indexing.Domain.Entities;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace DuplicateResolution;

internal sealed class ResolutionMode : NoOpInterceptor
{
    public static ResolutionMode Instance { get; } = new();

    public override InterceptionResult<Exception> SavingChanges(SaveChangesErrorData s, InterceptionResult<Exception> result)
    {
        // With more than one entry none is singled out, so entity stays null unless the exception
        // itself has exactly one entry.
        object? entity = s.Entries.Count == 1 ? s.Entries[0].ToEntityEntry().Entity : null;
        var hasEntity = entity != null;

        if (s.Exception is UniqueConstraintException uniqueConstraintException)
        {
            entity = uniqueConstraintException.Entries.Count == 1 ? uniqueConstraintException.Entries[0].Entity : entity;
            hasEntity = entity != null;

            switch (uniqueConstraintException.IndexName)
            {
                // A duplicate request UUID carries the parsed Guid when the offending entity is a
                // RegistrationRequest, and is reported without it otherwise. Returning here skips
                // the generic fallback below.
                case DatabaseContext.RegistrationRequestUuidUniqueIndexName:
                    {
                        if (hasEntity && entity is RegistrationRequest registrationRequest)
                        {
                            var registrationRequestUuid = Guid.Parse(registrationRequest.UUID);
                            s.Exception = new DuplicateRegistrationRequestUuidStorageException(registrationRequestUuid, uniqueConstraintException);
                        }
                        else
                        {
                            s.Exception = new DuplicateRegistrationRequestUuidStorageException(uniqueConstraintException);
                        }
                        return result;
                    }
                // A RegistrationResponse with a duplicate RequestUUID is thrown directly rather
                // than assigned to s.Exception. With no such entity, control breaks out to the
                // generic exception.
                case DatabaseContext.RegistrationResponseRequestUuidUniqueIndexName:
                    {
                        if (hasEntity && entity is RegistrationResponse registrationResponse)
                        {
                            throw new UniqueConstraintStorageException($"Unique constraint violated via duplicate {nameof(RegistrationResponse)}.{nameof(RegistrationResponse.RequestUUID)}='{registrationResponse.RequestUUID}'");
                        }
                        break;
                    }
            }

            // Undefined unique constraint violation handling.
            s.Exception = new UniqueConstraintStorageException($"Unknown unique constraint violated{Environment.NewLine}Index: '{uniqueConstraintException.IndexName}'{Environment.NewLine}Table: '{uniqueConstraintException.TableName}'", uniqueConstraintException);
        }

        return result;
    }

    public override Task<InterceptionResult<Exception>> ReportErrorAsync(SaveChangesErrorData s, InterceptionResult<Exception> result, CancellationToken cancellationToken = default)
    {
        result = SavingChanges(s, result);
        return Task.FromResult(result);
    }
}
