/*
 * Holds the settable values that Role copies into a new role. Name and label start empty and the
 * collections start empty, while Description alone starts out null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Provides create/update/delete role context - describes the role changes.
    /// </summary>
    public sealed class RoleCreateContext : VersionableObjectCreateContext
    {
        public RoleCreateContext()
        {
            Name = string.Empty;
            Label = string.Empty;
            // Keep Rights and EnvNames non-null, because Role's constructor calls ToList on both
            // and that throws on null.
            Rights = new Collection<string>();
            EnvNames = new Collection<string>();
        }

        public string Name { get; set; }

        public string Label { get; set; }

        public string Description { get; set; }

        public ICollection<string> Rights { get; set; }

        public ICollection<string> EnvNames { get; set; }
    }
}
