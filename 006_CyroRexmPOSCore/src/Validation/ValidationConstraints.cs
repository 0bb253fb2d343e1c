/*
 * Names the two validation constraints a value can carry: required or unique.
 */
namespace CyroRex.mPOS.Core.Validation
{
    public enum ValidationConstraints
    {
        Required = 1,
        Unique = 2
    }
}
