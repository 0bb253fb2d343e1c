/*
 * Specialises the versioned resource to string IDs, where an empty string counts the same as
 * having no ID.
 */
namespace CyroRex.Portos.Core.Models
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using CyroRex.Validation;

    public abstract class VersionableResource : VersionableResource<string>
    {
        protected VersionableResource(VersionableResource resource)
            : base(resource)
        {
        }

        protected VersionableResource(string resourceName, VersionableModel<string> model)
            : base(resourceName, model)
        {
        }

        protected VersionableResource(string resourceName)
            : base(resourceName)
        {
        }

        protected VersionableResource(string resourceName, IValidator validator)
            : base(resourceName, validator)
        {
        }

        /// <summary>
        /// An empty ID fails here even when the base reports one, e.g. "" gives false while "a"
        /// gives true.
        /// </summary>
        public override bool HasId([NotNullWhen(true)] out string id) =>
            base.HasId(out id) && id.Length > 0;

        /// <summary>
        /// Throws for a null or empty ID, so callers always receive a non-empty key.
        /// </summary>
        public override string RequireId()
        {
            var id = this.GetId();

            if (string.IsNullOrEmpty(id))
            {
                throw new InvalidOperationException("Resource has no ID set.");
            }

            return id;
        }

        /// <summary>
        /// Returns the ID string as it is, without the generic ToString conversion.
        /// </summary>
        protected override string GetResourceId() => this.GetId();
    }
}
