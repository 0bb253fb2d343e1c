/*
 * Lists four change states, and None, being zero, is the default value.
 */
namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models
{
    internal enum DeltaState
    {
        None,
        Creation,
        Update,
        Deletion
    }
}
