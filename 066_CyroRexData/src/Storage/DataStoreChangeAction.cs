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
        Reset
    }
}
