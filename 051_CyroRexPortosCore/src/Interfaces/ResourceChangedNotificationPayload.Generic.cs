/*
 * Typed payload for resource change notifications that keeps the changed resources as T alongside
 * the base class's IResource list. Every constructor funnels into the five-argument one, with a
 * single model wrapped in a one-element list and null passed where nothing is given. That
 * constructor hands an IResource list to the base and exposes the typed resources as a read-only
 * Resources list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Security;

namespace CyroRex.Portos.Core.Interfaces
{
    public class ResourceChangedNotificationPayload<T> : ResourceChangedNotificationPayload
        where T : class, IResource
    {
        /// <summary>
        /// The resource name is read from resourceInfo, so it must not be null here.
        /// </summary>
        public ResourceChangedNotificationPayload(UserIdentity user, ResourceChangeAction action, ResourceInfo resourceInfo)
            : this(user, resourceInfo.Name, action, resourceInfo, default(T))
        {
        }

        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, T model)
            : this(user, resourceName, action, default(ResourceInfo?), model)
        {
        }

        /// <summary>
        /// A null resource stays null rather than becoming an empty list, so the base receives
        /// null.
        /// </summary>
        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, ResourceInfo? resourceInfo, T? resource) : this(user, resourceName, action, CreateResourceInfoListOrDefault(resourceInfo), CreateResourceListOrDefault(resource))
        {
        }

        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, IList<ResourceInfo>? resourceInfo)
            : this(user, resourceName, action, resourceInfo, default(IList<T>?))
        {
        }

        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, IList<T>? models)
            : this(user, resourceName, action, default(IList<ResourceInfo>?), models)
        {
        }

        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, IList<ResourceInfo>? resourceInfo, IList<T>? resources)
            : base(user, resourceName, action, resourceInfo, CreateResourceListOrDefault(resources))
        {
            // Resources is never null: no input gives an empty read-only collection, so callers
            // can enumerate it without a null check.
            Resources = resources?.ToReadOnlyCollection() ?? new ReadOnlyCollection<T>(new List<T>());
        }

        public IReadOnlyList<T> Resources { get; }

        /// <summary>
        /// Returns null for a null model instead of an empty list.
        /// </summary>
        private static IList<T>? CreateResourceListOrDefault(T? model)
        {
            if (model is null)
            {
                return null;
            }

            return new List<T>() { model };
        }

        private static IList<IResource>? CreateResourceListOrDefault(IList<T>? resources)
        {
            if (resources is null)
            {
                return null;
            }

            // Select and ToList build a new list, so the list given to the base is separate from
            // the one the caller passed.
            return resources.Select(i => (IResource)i).ToList();
        }
    }
}
