namespace CyroRex.Cloneable;

/// <summary>
/// Carries the state of one deep clone through nested DeepClone calls; the callers here pass none.
/// </summary>
public sealed class DeepCloner
{
}
