/*
 * Pairs a nullable deletion time and its setter with a nullable deleter id and its setter.
 */
using System;

namespace CyroRex.Solari.Auditing;

public interface IDeletionAudited
    : IHasDeletionTime, IHasSettableDeletionTime
{
    Guid? DeleterId { get; }

    void SetDeleterId(Guid? deleterId);
}
