using System.Collections.Generic;
using CyroRex.mPOS.Core.Interfaces;

namespace CyroRex.mPOS.Core.Models
{
    /// <summary>
    /// Read-only view of the OrderEndpointSettings as settings that can also be listed as key/value pairs.
    /// </summary>
    public interface IOrderEndpointSettings : IReadOnlySettings, IEnumerable<KeyValuePair<string, string>>
    {
    }
}
