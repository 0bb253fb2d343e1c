/*
 * A named role with its rights as a string array.
 */
namespace CyroRex.mPOS.Core.Models
{
    public interface IDeviceRole
    {
        string Name { get; }

        string[] Rights { get; }
    } 
}
