/*
 * Mutable base for device models whose identity is Name. EnvName is left to each subclass, and the
 * copy constructor duplicates the shared fields and deep-clones Roles.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CyroRex.Validation;

namespace CyroRex.Portos.Core.Models
{
    public abstract class DeviceBase : VersionableResource
    {
        public DeviceBase() : base("devices")
        {
            Roles = new RoleNames();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so Roles is never null after copying: a
        /// null source Roles falls back to a new empty RoleNames.
        /// </summary>
        protected DeviceBase(DeviceBase device) : this()
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));

            IsActive = device.IsActive;
            Name = device.Name;
            Description = device.Description;
            Roles = device.Roles?.DeepClone() ?? new RoleNames();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one leaves Roles null until it is assigned.
        /// </summary>
        public DeviceBase(IValidator validator) : base("devices", validator)
        {
        }

        public bool IsActive { get; set; }

        [Key]
        public string Name { get; set; }
        public string Description { get; set; }
        public abstract string EnvName { get; }
        public RoleNames Roles { get; set; }

        public override string GetId()
        {
            return Name;
        }
    }
}
