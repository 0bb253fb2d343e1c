using App.Printing;

namespace Conversions;

internal interface IFontProvider
{
    /// <summary>
    /// The result is nullable, so callers must handle a name with no family.
    /// </summary>
    FontFamily? FindFamily(string name);
}
