/*
 * Gives a string-keyed model a fixed resource name and exposes its ID and name as an IResource;
 * GetResourceInfo packs both into a ResourceInfo only once an ID is set.
 */
namespace CyroRex.Portos.Core.Models
{
    using CyroRex.Validation;

    public abstract class Resource : Model<string>, IResource
    {
        private readonly string resourceName;

        protected Resource(string resourceName)
        {
            this.resourceName = resourceName;
        }

        protected Resource(string resourceName, IValidator validator)
            : base(validator)
        {
            this.resourceName = resourceName;
        }

        public string GetResourceId() => this.GetId();

        public string GetResourceName() => this.resourceName;

        /// <summary>
        /// A null or empty ID yields default, so a resource without an ID reports no info.
        /// </summary>
        public ResourceInfo? GetResourceInfo()
        {
            string id = this.GetResourceId();

            if (!string.IsNullOrEmpty(id))
            {
                return new ResourceInfo(this.resourceName, id);
            }

            return default;
        }
    }
}
