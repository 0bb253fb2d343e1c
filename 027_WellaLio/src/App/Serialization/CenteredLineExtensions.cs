using App.Printing;

using WellaLio;
using WellaLio.Core.Printing;

namespace App.Serialization;

internal static class CenteredLineExtensions
{
    /// <summary>Appends a new line.</summary>
    /// <typeparam name="TBuilder">Generic type of the builder.</typeparam>
    public static TBuilder AddCenteredLine<TBuilder>(this TextBuilder<TBuilder> builder) where TBuilder : TextBuilder<TBuilder>
    {
        return builder.Add(new TextElement(string.Empty, TextFormats.None, TextAlignment.Center));
    }
}
