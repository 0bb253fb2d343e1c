/*
 * Region name constants; nameof makes each value equal to its own identifier, e.g.
 * "ContentRegion".
 */
namespace CyroRex.Portos.Link.Infrastructure.Resources
{
    public static class ShellRegionNames
    {
        public const string ToolbarRegion = nameof(ToolbarRegion);

        public const string ContentRegion = nameof(ContentRegion);
    }
}
