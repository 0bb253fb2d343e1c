/*
 * Maps a Role to and from a DTO with a name, label, description, rights and environment names.
 * ToModel builds the Role through a RoleCreateContext, and both directions apply SetVersionFrom to
 * the new object.
 */
namespace CyroRex.Portos.Core.DTOs
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using CyroRex.Portos.Core.Models;

    public class RoleDto : VersionableObjectDto
    {
        [Key]
        public string? Name { get; set; }

        public string? Label { get; set; }

        public string? Description { get; set; }

        public Collection<string>? Rights { get; set; }

        public Collection<string>? EnvNames { get; set; }

        /// <summary>
        /// ToList turns Rights and EnvNames into new lists, so later edits to the DTO collections
        /// do not reach the context. Null collections stay null.
        /// </summary>
        public Role ToModel()
        {
            var context = new RoleCreateContext()
            {
                Name = Name,
                Label = Label,
                Description = Description,
                Rights = Rights?.ToList(),
                EnvNames = EnvNames?.ToList(),
            };

            var result = new Role(context)
                .SetVersionFrom(this);

            return result;
        }

        /// <summary>
        /// A null role throws ArgumentNullException. Null Rights or EnvNames stay null because of
        /// the null-conditional calls.
        /// </summary>
        public static RoleDto Create(Role role)
        {
            if (role == null) throw new ArgumentNullException(nameof(role));

            var rights = role.Rights?.ToCollection();
            var envNames = role.EnvNames?.ToCollection();

            return new RoleDto()
            {
                Name = role.Name,
                Label = role.Label,
                Description = role.Description,
                Rights = rights,
                EnvNames = envNames
            }.SetVersionFrom(role);
        }
    }
}
