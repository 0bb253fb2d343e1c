/*
 * Read-only role made up of name, label, description, rights and a collection of EnvNames.
 */
using System.Collections.Generic;

namespace CyroRex.Portos.Core.Models
{
    public interface IRole
    {
        string Name { get; }
        string Label { get; }
        string Description { get; }
        IReadOnlyCollection<string> Rights { get; }
        IReadOnlyCollection<string> EnvNames { get; }
    }
}
