/*
 * Order states, running from Created and Sent through the same outcome names as
 * EndpointOrderProcessStatus; zero means unknown.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum OrderStatus
    {
        Unknown = 0x00,
        Created = 0x01,
        Sent = 0x02,
        Delivered = 0x03,
        Refused = 0x04,
        Failed = 0x05,
        Accepted = 0x06,
        ProcessSkipped = 0x07,
        Processed = 0x08
    }
}
