namespace Utilities;

/// <summary>
/// Messages of failed internal assumptions.
/// </summary>
internal static class Diagnostic
{
    internal const string SourceUnreachable = "The object is of a type this code path does not handle.";
}
