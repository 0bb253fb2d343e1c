/*
 * Immutable holder of the image file path, the serial number and the index table path that
 * IndexedStorage reads. The values are stored without checks; BinaryStorage later rejects a blank
 * serial number.
 */
namespace CollectionExtensions
{
    internal sealed class StorageSettings
    {
        // Image file path
        private readonly string binaryImageFilePath;

        // Serial number
        private readonly string serialNumber;

        // Index file path
        private readonly string indexPath;

        public StorageSettings(string binaryImageFilePath, string serialNumber, string indexPath)
        {
            this.binaryImageFilePath = binaryImageFilePath;
            this.serialNumber = serialNumber;
            this.indexPath = indexPath;
        }

        public string BinaryImageFilePath => binaryImageFilePath;

        public string SerialNumber => serialNumber;

        public string IndexTablePath => indexPath;
    }
}
