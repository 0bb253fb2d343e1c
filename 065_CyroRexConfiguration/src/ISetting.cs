using System;

namespace CyroRex.Configuration
{
    /// <summary>
    /// The untyped view of a <see cref="Setting{T}"/>.
    /// </summary>
    public interface ISetting
    {
        bool IsSet { get; }

        object Value { get; }

        Type ValueType { get; }
    }
}
