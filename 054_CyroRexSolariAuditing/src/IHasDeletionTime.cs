/*
 * Exposes a read-only deletion time, which is null when no time is set.
 */
using System;

namespace CyroRex.Solari.Auditing;

public interface IHasDeletionTime
{
    DateTime? DeletionTime { get; }
}
