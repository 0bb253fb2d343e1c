/*
 * Pairs a model member name with a sort direction, with equality.
 */
using System;

namespace CyroRex.Data.Querying
{
    public interface ISortOption : IEquatable<ISortOption>
    {
        Type ModelType { get; }

        string MemberName { get; }

        SortOrder Order { get; }
    }
}
