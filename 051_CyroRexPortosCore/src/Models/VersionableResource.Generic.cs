/*
 * Combines a versioned model with a fixed resource name so it can report itself as an IResource,
 * and GetResourceInfo carries the current version alongside the name and ID.
 */
namespace CyroRex.Portos.Core.Models
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using CyroRex.Validation;

    public abstract class VersionableResource<TId> : VersionableModel<TId>, IResource
    {
        private readonly string resourceName;

        protected VersionableResource(VersionableResource<TId> resource)
            : base(resource)
        {
            if (resource == null)
            {
                throw new ArgumentNullException(nameof(resource));
            }

            this.resourceName = resource.resourceName;
        }

        protected VersionableResource(string resourceName, VersionableModel<TId> model)
            : base(model)
        {
            this.resourceName = resourceName;
        }

        protected VersionableResource(string resourceName)
        {
            this.resourceName = resourceName;
        }

        protected VersionableResource(string resourceName, IValidator validator)
            : base(validator)
        {
            this.resourceName = resourceName;
        }

        /// <summary>
        /// The type pattern fails for a null ID, giving null; any other ID is turned into text with
        /// ToString, and the string-keyed subclass overrides this to return the ID directly.
        /// </summary>
        protected virtual string GetResourceId() => this.GetId() is TId id ? id.ToString() : null;

        public string GetResourceName() => this.resourceName;

        public ResourceInfo? GetResourceInfo()
        {
            string id = this.GetResourceId();

            // No info is produced for a null or empty ID, so the version is read only when an ID
            // exists.
            if (!string.IsNullOrEmpty(id))
            {
                int version = this.GetVersion();
                return new ResourceInfo(this.resourceName, id, version);
            }

            return default;
        }

        /// <summary>
        /// Routes the interface call to the protected virtual method, so overrides also apply
        /// through IResource.
        /// </summary>
        string IResource.GetResourceId() => this.GetResourceId();
    }
}
