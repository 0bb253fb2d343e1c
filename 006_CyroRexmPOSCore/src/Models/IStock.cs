/*
 * A stock identified by its name, with a description.
 */
namespace CyroRex.mPOS.Core.Models
{
    public interface IStock
    {
        string Name { get; }

        string Description { get; }
    }
}
