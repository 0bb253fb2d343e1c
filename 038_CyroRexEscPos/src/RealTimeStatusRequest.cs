/*
 * The n byte after DLE EOT in TransmitRealTimeStatus, one status kind per value.
 */
namespace CyroRex.EscPos;

public enum RealTimeStatusRequest : byte
{
    PrinterStatus = 1,
    OfflineCause = 2,
    ErrorCause = 3,
    PaperRollSensorStatus = 4
}
