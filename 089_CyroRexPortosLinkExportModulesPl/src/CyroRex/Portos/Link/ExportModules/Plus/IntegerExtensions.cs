/*
 * Maps a nullable int of zero to null; null and other values pass through unchanged.
 */
namespace CyroRex.Portos.Link.ExportModules.Plus
{
    static class IntegerExtensions
    {
        public static int? AsNullIfZero(this int? self)
        {
            return self == 0 ? null : self;
        }
    }
}
