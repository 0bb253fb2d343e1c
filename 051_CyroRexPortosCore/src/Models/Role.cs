using CyroRex.Data;
using CyroRex.Portos.Core.Helpers;
using CyroRex.Portos.Core.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Describes a role.
    /// </summary>
    public sealed class Role : VersionableResource,
                               IRole,
                               IDeepCloneable<Role>
    {
        private static readonly RoleValidator validator = new RoleValidator();


        /// <summary>
        /// Created once per process; callers share this instance, so changes must go through
        /// DeepClone.
        /// </summary>
        public static Role Admin { get; } = CreateAdminRole();


        /// <summary>
        /// Initializes an empty instance of <see cref="Role"/>.
        /// </summary>
        private Role() : base(ResourceNames.Roles, validator)
        {
            Name = string.Empty;
            Label = string.Empty;
            // Empty shared collections keep Rights and EnvNames non-null before the public
            // constructors overwrite them.
            Rights = Constants.EmptyReadOnlyStringCollection;
            EnvNames = Constants.EmptyReadOnlyStringCollection;
        }

        /// <summary>
        /// Initializes an instance of <see cref="Role"/> from <paramref name="context"/>.
        /// </summary>
        /// <param name="context">Provides context for role creation</param>
        /// <exception cref="ArgumentNullException">The value can not be null.</exception>
        public Role(RoleCreateContext context) : this()
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            Name = context.Name;
            Label = context.Label;
            Description = context.Description;

            // Copies into a new list, so later changes to the context collections do not reach the
            // role; a null Rights or EnvNames on the context throws here.
            Rights = context.Rights.ToList().AsReadOnly();
            EnvNames = context.EnvNames.ToList().AsReadOnly();

            this.SetVersionFrom(context);
        }

        /// <summary>
        /// The null check runs only after base(role) has already received the argument.
        /// </summary>
        public Role(Role role) : base(role)
        {
            if (role is null)
            {
                throw new ArgumentNullException(nameof(role));
            }

            Name = role.Name;
            Label = role.Label;
            Description = role.Description;

            // Fresh read-only copies make the clone independent of the source role's collections.
            Rights = role.Rights.ToList().AsReadOnly();
            EnvNames = role.EnvNames.ToList().AsReadOnly();

            this.SetVersionFrom(role);
        }

        /// <summary>
        /// Gets the unique role name.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public string Name { get; }

        /// <summary>
        /// Gets the name that appears in UI. Typically the label is localized resource.
        /// </summary>
        public string Label { get; }

        /// <summary>
        /// Gets the description that apears in UI. Typically the description is localized resource.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Gets role rights from a set of predefined rights.
        /// </summary>
        public IReadOnlyCollection<string> Rights { get; }

        /// <summary>
        /// Gets environments where the role has access to.
        /// <para/>
        /// Value <b>null</b> indicates that role has access to all environments.
        /// </summary>
        public IReadOnlyCollection<string> EnvNames { get; }

        /// <summary>
        /// Uses an empty, non-null environment list and takes its rights from RoleHelper for
        /// Roles.Admin.
        /// </summary>
        private static Role CreateAdminRole()
        {
            var envs = new List<string>();

            var rights = RoleHelper.GetRoleNames(new[] { Roles.Admin });

            var context = new RoleCreateContext()
            {
                Name = Roles.Admin.ToString(),
                EnvNames = envs,
                Label = Roles.Admin.ToString(),
                Rights = rights,
                Description = null,
            };

            return new Role(context);
        }


        /// <summary>
        /// Gets object identifier.
        /// </summary>
        public override string GetId() => Name;


        /// <summary>
        /// Returns a deep copy of this instance.
        /// <para/>
        /// Changes to the new object will not affect the original one.
        /// </summary>
        /// <returns>New instance of <see cref="Role"/></returns>
        public Role DeepClone() => new Role(this);


        /// <summary>
        /// Returns a deep copy of this instance.
        /// <para/>
        /// Changes to the new object will not affect the original one.
        /// </summary>
        /// <returns>New instance of <see cref="Role"/></returns>
        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
