/*
 * A stock identified by Name, with a Description.
 */
namespace CyroRex.Portos.Core.Models
{
    public interface IStock
    {
        string Name { get; }
        string Description { get; }
    }
}
