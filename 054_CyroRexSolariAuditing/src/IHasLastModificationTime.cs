/*
 * Exposes a read-only last-modification time, which is null when no time is set.
 */
using System;

namespace CyroRex.Solari.Auditing;

public interface IHasLastModificationTime
{
    DateTime? LastModificationTime { get; }
}
