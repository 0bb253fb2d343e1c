/*
 * Exposes a read-only creation time that cannot be null; setting it is in
 * IHasSettableCreationTime.
 */
using System;

namespace CyroRex.Solari.Auditing;

public interface IHasCreationTime
{
    DateTime CreationTime { get; }
}
