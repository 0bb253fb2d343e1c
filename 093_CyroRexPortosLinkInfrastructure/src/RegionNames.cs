using CyroRex.Portos.Link.Infrastructure.Resources;

namespace CyroRex.Portos.Link.Infrastructure
{
    /// <summary>
    /// Names of the shell regions, as the view models navigate them.
    /// </summary>
    public static class RegionNames
    {
        public const string ToolbarRegion = ShellRegionNames.ToolbarRegion;
        public const string ContentRegion = ShellRegionNames.ContentRegion;
    }
}
