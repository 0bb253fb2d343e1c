/*
 * Attribute carrying a required role name plus an optional description.
 */
using System;

namespace CyroRex.mPOS.Core.Attributes
{
    public sealed class RoleAttribute : Attribute
    {
        public RoleAttribute(string name, string description = null)
        {
            // Only null throws; an empty name is accepted.
            this.Name = name ?? throw new ArgumentNullException(nameof(name));
            this.Desc = description;
        }

        public string Name { get; }
        public string Desc { get; }
    }
}
