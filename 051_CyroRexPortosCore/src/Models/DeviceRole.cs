/*
 * Holds a role name plus its rights and is validated by a shared DeviceRoleValidator. Create
 * builds one from a Role through the parameterless constructor, and the copy constructor takes a
 * snapshot of the rights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Portos.Core.Validators;
using CyroRex.Common.Extensions;

namespace CyroRex.Portos.Core.Models
{
    public sealed class DeviceRole : DomainObject, IDeviceRole
    {
        private static readonly DeviceRoleValidator validator = new DeviceRoleValidator();


        public DeviceRole() : base(validator)
        {
            // These defaults avoid nulls: an empty name and the shared empty rights collection.
            Name = String.Empty;
            Rights = Constants.EmptyReadOnlyStringCollection;
        }

        public DeviceRole(DeviceRole role) : base(role)
        {
            Name = role.Name;
            // ToList copies the rights, so later changes to the source collection do not show in
            // the copy.
            Rights = role.Rights.ToList().AsReadOnly();
        }

        public string Name { get; private set; }
        public IReadOnlyCollection<string> Rights { get; private set; }

        public static DeviceRole Create(Role role)
        {
            if (role == null)
                throw new ArgumentNullException(nameof(role));

            return new DeviceRole { Name = role.Name, Rights = role.Rights };
        }
    }
}
