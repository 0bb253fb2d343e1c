/*
 * Lets callers set the non-nullable creation time that IHasCreationTime exposes read-only.
 */
using System;

namespace CyroRex.Solari.Auditing;

public interface IHasSettableCreationTime
{
    void SetCreationTime(DateTime creationTime);
}
