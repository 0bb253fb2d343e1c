/*
 * Database exception built with fixed codes 19 and 787 and the caller's message.
 */
using ConflictResolution;

namespace Resolution;

internal sealed class SimpleTable : DatabaseException
{
    public SimpleTable(string message) : base(
        19,
        787,
        message)
    {
        
    }
}
