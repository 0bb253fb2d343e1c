/*
 * Exposes a read-only creator id that cannot be null, unlike IMayHaveCreator's nullable one.
 */
using System;

namespace CyroRex.Solari.Auditing;

public interface IMustHaveCreator
{
    Guid CreatorId { get; }
}
