/*
 * Builds an immutable description of a change a user made to one or more resources of a single
 * named kind, carrying them as ResourceInfo entries, as IResource objects, or both. Every public
 * constructor leads to the five-argument constructor. A single item is wrapped into a one-element
 * list, and when no name is given it is taken from the resource or from the first list element.
 * That constructor checks the user, name and lists, and when both lists are present requires them
 * to line up one-to-one. Create<TModel> rebuilds the payload in its generic form with resources
 * cast to TModel.
 */
using CyroRex.Collections.Extensions;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CyroRex.Portos.Core.Interfaces
{
    public class ResourceChangedNotificationPayload
    {
        /// <summary>
        /// resourceInfo is not nullable here, so its Name is always read; resource is passed as
        /// null, so only the info list is set.
        /// </summary>
        public ResourceChangedNotificationPayload(UserIdentity user, ResourceChangeAction action, ResourceInfo resourceInfo) : this(user, resourceInfo.Name, action, resourceInfo, resource: null) { }
        public ResourceChangedNotificationPayload(UserIdentity user, ResourceChangeAction action, IResource resource) : this(user, GetResourceName(resource), action, null, resource) { }
        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, IResource resource) : this(user, resourceName, action, null, resource) { }
        /// <summary>
        /// Each single item becomes a one-element list, or null when absent, through the helpers at
        /// the end of the class.
        /// </summary>
        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, ResourceInfo? resourceInfo, IResource? resource)
            : this(user, resourceName, action, CreateResourceInfoListOrDefault(resourceInfo), CreateResourceListOrDefault(resource)) { }

        public ResourceChangedNotificationPayload(UserIdentity user, ResourceChangeAction action, IList<ResourceInfo> resourceInfo) : this(user, GetFirstResourceName(resourceInfo), action, resourceInfo, resources: null) { }
        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, IList<ResourceInfo> resourceInfo) : this(user, resourceName, action, resourceInfo, resources: null) { }

        /// <summary>
        /// Only the first model's name is read here; the other models are checked only for null.
        /// </summary>
        public ResourceChangedNotificationPayload(UserIdentity user, ResourceChangeAction action, IList<IResource> models) : this(user, GetFirstResourceName(models), action, resourceInfo: null, resources: models) { }
        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, IList<IResource> models) : this(user, resourceName, action, resourceInfo: null, resources: models) { }

        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, IList<ResourceInfo>? resourceInfo, IList<IResource>? resources)
        {
            // A null user is rejected before any other check.
            User = user ?? throw new ArgumentNullException(nameof(user));

            if (string.IsNullOrEmpty(resourceName))
            {
                throw new ArgumentException("Resource name can not be empty.", nameof(resourceName));
            }

            ResourceName = resourceName;
            ResourceAction = action;

            var resourceInfoReadOnlyCollection = resourceInfo?.ToReadOnlyCollection();
            var resourcesReadOnlyCollection = resources?.ToReadOnlyCollection();

            // At least one list must hold items; if both are null or empty the call fails with
            // ArgumentNullException naming resourceInfo, even if resources was the one passed
            // empty.
            if (resourceInfoReadOnlyCollection.IsNullOrEmpty()
                && resourcesReadOnlyCollection.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(resourceInfo));
            }

            if (!IsResourceInfoValid(resourceName, resourceInfoReadOnlyCollection))
            {
                throw new ArgumentException("Invalid resource info.", nameof(resourceInfo));
            }

            if (!AreResourcesValid(resourcesReadOnlyCollection))
            {
                throw new ArgumentException("Invalid resources.", nameof(resources));
            }

            Validate(resourceInfoReadOnlyCollection, resources);

            ResourceInfo = resourceInfoReadOnlyCollection;
            Resources = resourcesReadOnlyCollection;
        }

        private static string GetResourceName(IResource resource)
        {
            if (resource is null)
            {
                throw new ArgumentNullException(nameof(resource));
            }

            return resource.GetResourceName();
        }

        private static string GetFirstResourceName(IEnumerable<ResourceInfo> resources)
        {
            if (resources is null)
            {
                throw new ArgumentNullException(nameof(resources));
            }

            if (!resources.Any())
            {
                throw new ArgumentException($"Collection is empty.", nameof(resources));
            }

            // This name becomes ResourceName, and IsResourceInfoValid then requires every other
            // entry to carry the same name.
            return resources.First().Name;
        }

        private static string GetFirstResourceName(IEnumerable<IResource> resources)
        {
            if (resources is null)
            {
                throw new ArgumentNullException(nameof(resources));
            }

            if (!resources.Any())
            {
                throw new ArgumentException($"Collection is empty.", nameof(resources));
            }

            return resources.First().GetResourceName();
        }

        public static ResourceChangedNotificationPayload<TModel> Create<TModel>(ResourceChangedNotificationPayload payload) where TModel : class, IResource
        {
            if (payload is null)
            {
                throw new ArgumentNullException(nameof(payload));
            }

            List<ResourceInfo>? resourceInfo = payload.ResourceInfo?.ToList();
            // Cast<TModel> throws InvalidCastException during ToList if any resource is not a
            // TModel; null lists stay null.
            List<TModel>? resources = payload.Resources?.Cast<TModel>().ToList();

            return new ResourceChangedNotificationPayload<TModel>(payload.User, payload.ResourceName, payload.ResourceAction, resourceInfo, resources);
        }

        private void Validate(IList<ResourceInfo> resourceInfo, IList<IResource> resources)
        {
            if (resourceInfo is not null && resources is not null)
            {
                // Pairing is by position: resourceInfo[i] describes resources[i], so the counts
                // must be equal; for example, 2 infos with 3 resources throws.
                if (resources.Count != resourceInfo.Count)
                {
                    throw new ArgumentException("Resources must have same count as Resource Info.");
                }

                for (int i = 0; i < resourceInfo.Count; i++)
                {
                    ResourceInfo info = resourceInfo[i];
                    IResource resource = resources[i];

                    // A pair matches when the Ids agree and, only for resources implementing
                    // IVersionableObject, the versions agree too; for example, info Id 5 Version 2
                    // against a versionable resource with Id 5 and version 3 throws at that index,
                    // while a non-versionable resource with Id 5 passes.
                    if (!(info.Id == resource.GetResourceId() && (resource is not IVersionableObject versionable || versionable.GetVersion() == info.Version)))
                    {
                        throw new ArgumentException($"Resource does not match Resource Info at index {i}.");
                    }
                }
            }
        }

        private static bool IsResourceInfoValid(string resourceName, IList<ResourceInfo>? resourceInfo)
        {
            // A null list passes; otherwise every entry's Name must equal resourceName ordinally,
            // so an entry named "orders" under "Orders" fails.
            return resourceInfo is null || resourceInfo.All(i => string.Equals(i.Name, resourceName, StringComparison.Ordinal));
        }

        private static bool AreResourcesValid(IList<IResource>? resources)
        {
            // A null list passes, but a null element inside it fails.
            return resources == null || resources.All(i => i != null);
        }

        /// <summary>
        /// User performing the action.
        /// </summary>
        public UserIdentity User { get; }

        /// <summary>
        /// Name of the resource.
        /// </summary>
        public string ResourceName { get; }
        public ResourceChangeAction ResourceAction { get; }
        public IReadOnlyList<ResourceInfo>? ResourceInfo { get; }
        public IReadOnlyList<IResource>? Resources { get; }

        internal static IList<ResourceInfo>? CreateResourceInfoListOrDefault(ResourceInfo? resourceInfo)
        {
            // Compares the nullable struct to null, so .Value is read only when a value is
            // present.
            return resourceInfo == null
               ? null
               : new List<ResourceInfo>(1) { resourceInfo.Value };
        }

        internal static IList<IResource>? CreateResourceListOrDefault(IResource? resource)
        {
            return resource == null
               ? null
               : new List<IResource>(1) { resource };
        }
    }
}
