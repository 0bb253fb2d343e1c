/*
 * Model bytes 49 and 50, ASCII '1' and '2', sent first in SetQrCodeModel's payload.
 */
namespace CyroRex.EscPos;

public enum QrCodeModel
{
    Model1 = 49,
    Model2 = 50
}
