/*
 * Metadata of a registration response record: its type, the request UUID, the creation date and a
 * processed flag.
 */
using System;

namespace WellaLio.Core.Data
{
    public interface IRegistrationResponseRecordPointerContext
    {
        RegistrationType Type { get; }

        Guid RequestUUID { get; }

        DateTimeOffset CreateDate { get; }

        bool IsProcessed { get; }
    }
}
