/*
 * Exposes a read-only creator id that may be null, with no setter.
 */
using System;

namespace CyroRex.Solari.Auditing;

public interface IMayHaveCreator
{
     Guid? CreatorId { get; }
}
