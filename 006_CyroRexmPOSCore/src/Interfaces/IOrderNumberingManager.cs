/*
 * Supplies order numbers asynchronously and exposes the upper bound as MaxOrderNumber.
 */
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces
{
    public interface IOrderNumberingManager
    {
        Task<int> GetOrderNumber();
        int MaxOrderNumber { get; }
    }
}
