using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Data.Storage
{
    public enum DataStoreChangeAction
    {
        /// <summary>
        /// Starts at 1 so an unset value, zero, matches no action.
        /// </summary>
        Create = 1,
        Update,
        Delete,
        Reset,
        // The names of the other parts' eras: one action under two names shares its value.
        Insert = Create,
        Replace = Update,
        // Raised with the resource type only, like Reset.
        Remove = Reset,
        Truncate,
        Clear = Truncate,
        InitializeDataStore,
        BulkUpdate
    }
}
