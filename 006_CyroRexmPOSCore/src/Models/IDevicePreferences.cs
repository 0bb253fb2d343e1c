using System.Collections.Generic;
using CyroRex.mPOS.Core.Interfaces;

namespace CyroRex.mPOS.Core.Models
{
    /// <summary>
    /// Read-only view of the DevicePreferences as settings that can also be listed as key/value pairs.
    /// </summary>
    public interface IDevicePreferences : IReadOnlySettings, IEnumerable<KeyValuePair<string, string>>
    {
    }
}
