/*
 * Kinds of value metadata can hold; Null is the first member and so the enum's default value.
 */
namespace CyroRex.Metadata;

public enum MetaValueType
{
    Null,
    Boolean,
    Integer,
    Decimal,
    String
}
