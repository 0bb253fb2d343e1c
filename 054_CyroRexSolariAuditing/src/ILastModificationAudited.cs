/*
 * Pairs a nullable last-modification time and its setter with a nullable last-modifier id and its
 * setter.
 */
using System;

namespace CyroRex.Solari.Auditing;

public interface ILastModificationAudited
    : IHasLastModificationTime, IHasSettableLastModificationTime
{
    Guid? LastModifierId { get; }

    void SetLastModifierId(Guid? lastModifierId);
}
