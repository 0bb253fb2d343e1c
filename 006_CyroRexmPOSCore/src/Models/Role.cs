/*
 * Versionable role model keyed by Name and validated by one shared RoleValidator; all its
 * properties write through the base SetValue. DeepClone produces an independent copy that carries
 * the source's version.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using Data;
    using Extensions;
    using System.ComponentModel.DataAnnotations;
    using Validators;

    public sealed class Role : VersionableModel<string>, IRole, IDeepCloneable<Role>
    {
        /// <summary>
        /// Shared by every Role and handed to the base constructor.
        /// </summary>
        static readonly RoleValidator validator = new RoleValidator();

        string name;
        string label;
        string description;
        IList<string> rights;
        IList<string> envNames;

        public Role()
            : base(validator)
        { }

        [Key]
        public string Name
        {
            get { return name; }
            set { SetValue(ref name, value); }
        }

        public string Label
        {
            get { return label; }
            set { SetValue(ref label, value); }
        }

        public string Description
        {
            get { return description; }
            set { SetValue(ref description, value); }
        }

        public IList<string> Rights
        {
            get { return rights; }
            set { SetValue(ref rights, value); }
        }

        public IList<string> EnvNames
        {
            get { return envNames; }
            set { SetValue(ref envNames, value); }
        }

        /// <summary>
        /// Name is both the [Key] and the identity reported to the base class.
        /// </summary>
        public override string GetId() => Name;

        /// <summary>
        /// Fields are set directly in the initializer, not through the setters. The list copies are
        /// arrays, so Add or Remove on the clone's Rights or EnvNames throws NotSupportedException,
        /// and null lists stay null.
        /// </summary>
        public Role DeepClone()
        {
            var clone = new Role
            {
                name = this.name,
                label = this.label,
                description = this.description,
                envNames = this.EnvNames?.ToArray(),
                rights = this.Rights?.ToArray()
            };

            clone.SetVersionFrom(this);
            return clone;
        }

        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
