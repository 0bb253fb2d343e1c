/*
 * Adds an in-memory JSON string as a configuration source by encoding it as UTF-8 into a stream.
 */
using System.Text;
using CommunityToolkit.Diagnostics;

namespace Microsoft.Extensions.Configuration;

public static class MicrosoftExtensionsConfigurationConfigurationBuilderExtensions
{
    public static IConfigurationBuilder AddJson(this IConfigurationBuilder builder, string json)
    {
        Guard.IsNotNull(builder);

        return builder.AddJsonStream(new MemoryStream(Encoding.UTF8.GetBytes(json)));
    }
}
