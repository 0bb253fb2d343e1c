/*
 * Names one member of a model type to include, with equality.
 */
using System;

namespace CyroRex.Data.Querying
{
    public interface IIncludeOption : IEquatable<IIncludeOption>
    {
        Type ModelType { get; }

        string MemberName { get; }
    }
}
