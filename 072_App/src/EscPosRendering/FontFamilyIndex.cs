namespace EscPosRendering;

/// <summary>
/// Empty: sealed and internal, with no state or behaviour.
/// </summary>
internal sealed class FontFamilyIndex
{
}
