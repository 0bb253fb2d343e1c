/*
 * Shared values: the resource folder used by the default localizer and the tag attached to the
 * share health check.
 */
using System.Collections.Immutable;

namespace CyroRex.Expose.Net.AspNetCore;

internal static class Constants
{
    public static readonly string ResourcePath = "Resources";
    public static readonly ImmutableList<string> HealthCheckTags = ImmutableList.Create ("expose");
}
