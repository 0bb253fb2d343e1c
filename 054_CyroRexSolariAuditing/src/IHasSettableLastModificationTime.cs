/*
 * Lets callers set the last-modification time, or clear it by passing null.
 */
using System;

namespace CyroRex.Solari.Auditing;

public interface IHasSettableLastModificationTime
{
    void SetLastModificationTime(DateTime? lastModificationTime);
}
