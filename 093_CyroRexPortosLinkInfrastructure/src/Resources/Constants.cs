/*
 * Shared numeric limits; ushort.MaxValue / 256 is integer division, so 65535 / 256 gives 255.
 */
namespace CyroRex.Portos.Link.Infrastructure.Resources
{
    public static class Constants
    {
        public const int MaxOleDbColumnContentLength = ushort.MaxValue / 256;
    }
}
