using WellaLio;
using CollectionExtensions;
using WellaLio.Core.Data;

namespace BlockStorage
{
    /// <summary>
    /// Only entry is null-checked. printerStatus is stored as given.
    /// </summary>
    internal sealed class PrintResult2 : MemoryBlock
    {
        private readonly LoadResult entry;

        private readonly PrinterStatus printerStatus;

        public PrintResult2(LoadResult entry, PrinterStatus printerStatus)
        {
            this.entry = entry ?? throw new System.ArgumentNullException(Messages.Strings.lj());
            this.printerStatus = printerStatus;
        }

        public LoadResult Entry => entry;

        public PrinterStatus PrinterStatus => printerStatus;
    }
}
