/*
 * Attaches a required role name and an optional description to a target; only a null name is
 * rejected, so an empty name is accepted.
 */
using System;

namespace CyroRex.Portos.Core.Attributes
{
    public sealed class RoleAttribute : Attribute
    {
        public RoleAttribute(string name, string description = null)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Desc = description;
        }

        public string Name { get; }
        public string Desc { get; }
    }
}
