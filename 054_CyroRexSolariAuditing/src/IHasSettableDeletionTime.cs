/*
 * Lets callers set the deletion time, or clear it by passing null.
 */
using System;

namespace CyroRex.Solari.Auditing;

public interface IHasSettableDeletionTime
{
    void SetDeletionTime(DateTime? deletionTime);
}
