/*
 * Read-only collection of right names with a membership test.
 */
using System.Collections.Generic;

namespace CyroRex.Portos.Core.Models
{
    public interface IReadOnlyUserRights : IReadOnlyCollection<string>
    {
        /// <summary>
        /// IReadOnlyCollection&lt;string&gt; has no Contains of its own, so this adds a direct
        /// lookup.
        /// </summary>
        bool Contains(string right);
    }
}
