/*
 * Common contract for metadata value structs: cloneable, convertible, comparable, and able to
 * report null.
 */
namespace CyroRex.Metadata;

public interface IMetaValue : ICloneable, IConvertible, IComparable
{
    bool IsNull { get; }
}
