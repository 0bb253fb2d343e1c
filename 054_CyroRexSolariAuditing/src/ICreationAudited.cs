/*
 * Combines a creation time and its setter with a creator id that may be null, plus a setter for
 * that id.
 */
using System;

namespace CyroRex.Solari.Auditing;

public interface ICreationAudited
    : IHasCreationTime, IHasSettableCreationTime
{
    Guid? CreatorId { get; }

    void SetCreatorId(Guid? creatorId);
}
