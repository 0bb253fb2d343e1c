namespace CyroRex.mPOS.Core.Events
{
    /// <summary>
    /// Numbering starts at 1, so a default (zero) value matches none of the named actions.
    /// </summary>
    public enum ResourceChangeAction
    {
        //
        // Summary:
        //     Resource created action.
        //
        Created = 1,
        //
        // Summary:
        //     Resource updated action.
        //
        Updated = 2,
        //
        // Summary:
        //     Resource deleted action.
        //
        Deleted = 3
    }
}
