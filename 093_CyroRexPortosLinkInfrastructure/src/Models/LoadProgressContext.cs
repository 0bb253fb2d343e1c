/*
 * Immutable pair of counts, loaded so far and total, that the paged service loaders report through
 * IProgress.
 */
namespace CyroRex.Portos.Link.Infrastructure.Models
{
    public sealed class LoadProgressContext
    {
        public LoadProgressContext(int loadded, int total)
        {
            Loaded = loadded;
            Total = total;
        }

        public int Loaded { get; }

        public int Total { get; }
    }
}
