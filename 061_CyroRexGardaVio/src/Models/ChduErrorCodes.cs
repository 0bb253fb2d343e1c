/*
 * Maps named error conditions to fixed integer codes.
 */
namespace CyroRex.GardaVio.Models
{
    public enum ChduErrorCodes
    {
        /// <summary>
        /// Zero is the enum's default value, so uninitialized values read as Uknnown.
        /// </summary>
        Uknnown=0,
        StorageLocked = 1,
		CommandTimeOut = 84,
		DataBlockTimeOut = 68,
		BadCommand = 66,
		ArgumentOutOfRange = 82,
		InvalidArgument = 80,
		CtsError = 67
    }
}
