/*
 * A named role carrying a read-only collection of right strings.
 */
using System.Collections.Generic;

namespace CyroRex.Portos.Core.Models
{
    public interface IDeviceRole
    {
        string Name { get; }
        IReadOnlyCollection<string> Rights { get; }
    }
}
