/*
 * Values for the GardaVio CHDU device: block types, error codes, printer baud rates, drawer
 * connectors, ports, retransmit modes, and read and write modes. ChduWriteMode reuses
 * ChduBlockType's numbers 83 and 80, and the drawer connectors reuse the port numbers 49 and 50.
 */
namespace CyroRex.GardaVio.Models
{
    internal enum ChduBlockType
    {
        Data = 83,
        PrintedData = 80
    }

    internal enum ChduErrorCode
    {
        Uknnown = 0,
        StorageLocked = 1,
        CommandTimeOut = 84,
        DataBlockTimeOut = 68,
        BadCommand = 66,
        ArgumentOutOfRange = 82,
        InvalidArgument = 80,
        CtsError = 67
    }

    internal enum ChduPrinterBaudRate
    {
        /// <summary>
        /// Each member equals its rate, so casting to int gives the bits per second directly.
        /// </summary>
        Rate9600 = 9600,
        Rate19200 = 19200,
        Rate38400 = 38400,
        Rate57600 = 57600,
        Rate115200 = 115200
    }

    internal enum ChduPrinterDrawerConnector
    {
        ConnectorPin2 = 49,
        ConnectorPin5 = 50
    }

    internal enum ChduPrinterPort
    {
        Output = 49,
        Input = 50
    }

    /// <summary>
    /// Members run from 0 to 4 in declaration order, so inserting one shifts every later value.
    /// </summary>
    internal enum ChduPrinterRetransmitMode
    {
        None = 0,
        RetransmitToCom1,
        RetransmitToUsb,
        RetransmitToCom1AndUsb,
        TreatAsCommand
    }

    internal enum ChduReadMode
    {
        HeaderOnly = 73,
        FullBlock = 68
    }

    internal enum ChduWriteMode
    {
        Save = 83,
        SaveAndPrint = 80
    }
}
