/*
 * Enumerable role names with an IsInRole membership check.
 */
using System.Collections.Generic;

namespace CyroRex.Portos.Core.Models
{
    public interface IRoleNames : IEnumerable<string>
    {
        bool IsInRole(string roleName);
    }
}
