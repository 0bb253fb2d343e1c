/*
 * Order states reported by an endpoint. They share names with OrderStatus from Delivered on, but
 * each is numbered two lower, so a plain numeric cast between the enums does not map names.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum EndpointOrderProcessStatus
    {
        Unknown = 0x00,
        Delivered = 0x01,
        Refused = 0x02,
        Failed = 0x03,
        Accepted = 0x04,
        ProcessSkipped = 0x05,
        Processed = 0x06
    }
}
