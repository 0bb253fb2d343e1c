/*
 * Describes a change to one named kind of resource made by a user, given as resource info entries,
 * the changed models or both. Convenience constructors wrap single items into lists and chain to
 * the five-argument constructor. That constructor checks the user and the name, that at least one
 * list is non-empty, that every info entry has the same name, and that no model is null. When both
 * lists are given, it also checks that they line up by index on id and version. The accepted lists
 * are exposed as read-only collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.Data;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.mPOS.Core.Interfaces
{
    public class ResourceChangedNotificationPayload
    {
        /// <summary>
        /// The resource name comes from the info itself, so a payload built this way always names
        /// the info's resource.
        /// </summary>
        public ResourceChangedNotificationPayload(UserIdentity user, ResourceChangeAction action, ResourceInfo resourceInfo)
            : this(user, resourceInfo?.Name, action, resourceInfo, (IModel<string>)null)
        {
            if (resourceInfo == null)
            {
                throw new ArgumentNullException(nameof(resourceInfo));
            }
        }

        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, IModel<string> model)
            : this(user, resourceName, action, (ResourceInfo)null, model)
        {
        }

        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, ResourceInfo resourceInfo, IModel<string> resource)
            : this(user, resourceName, action, CreateResourceInfoListOrDefault(resourceInfo), CreateResourceListOrDefault(resource))
        {
        }

        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, IList<ResourceInfo> resourceInfo)
            : this(user, resourceName, action, resourceInfo, (IList<IModel<string>>)null)
        {
        }

        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, IList<IModel<string>> models)
            : this(user, resourceName, action, (IList<ResourceInfo>)null, models)
        {
        }

        /// <summary>
        /// Checks run in order and the first failing one throws, so a null user is reported before
        /// a bad name or empty lists.
        /// </summary>
        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, IList<ResourceInfo> resourceInfo, IList<IModel<string>> resources)
        {
            User = user ?? throw new ArgumentNullException(nameof(user));

            if (string.IsNullOrEmpty(resourceName))
            {
                throw new ArgumentException("Resource name can not be empty.", nameof(resourceName));
            }

            ResourceName = resourceName;
            ResourceAction = action;

            ReadOnlyCollection<ResourceInfo> resourceInfoToUse = resourceInfo?.ToReadOnlyCollection();
            ReadOnlyCollection<IModel<string>> resourcesToUse = resources?.ToReadOnlyCollection();

            // Either list alone is enough; an empty info list with null resources throws, and so
            // do two empty lists.
            if (resourceInfoToUse.IsNullOrEmpty() && resourcesToUse.IsNullOrEmpty())
            {
                throw new ArgumentException("ResourceInfo or Resource must be present.");
            }

            // Every info entry's Name must equal the resource name ordinally, so an entry named
            // "Orders" under the resource name "orders" is rejected.
            if (!IsResourceInfoValid(resourceName, resourceInfoToUse))
            {
                throw new ArgumentException("Invalid resource info.", nameof(resourceInfo));
            }

            if (!AreResourcesValid(resourcesToUse))
            {
                throw new ArgumentException("Invalid resources.", nameof(resources));
            }

            // Does anything only when both lists are present.
            Validate(resourceInfoToUse, resources);

            ResourceInfo = resourceInfoToUse;
            Resources = resourcesToUse;
        }

        /// <summary>
        /// Pairs entries by position: counts must match, ids must match, and a model implementing
        /// IVersionableObject must also have the entry's version. For example, an entry with id "7"
        /// and version 3 against a versionable model with id "7" and version 4 throws, naming index
        /// 0. Non-versionable models are matched on id alone.
        /// </summary>
        private void Validate(IList<ResourceInfo> resourceInfo, IList<IModel<string>> resources)
        {
            if (resourceInfo != null && resources != null)
            {
                if (resourceInfo.Count != resources.Count)
                {
                    throw new ArgumentException("Resources must have same count as Resource Info.");
                }

                for (int i = 0; i < resourceInfo.Count; i++)
                {
                    ResourceInfo info = resourceInfo[i];
                    IModel<string> model = resources[i];

                    bool isValid = info.Id == model.GetId();

                    if (isValid)
                    {
                        if (model is IVersionableObject versionableObject)
                        {
                            isValid = versionableObject.GetVersion() == info.Version;
                        }
                    }

                    if (!isValid)
                    {
                        throw new ArgumentException($"Resource does not match Resource Info at index {i}.");
                    }
                }
            }
        }

        /// <summary>
        /// A null list counts as valid here because the presence check earlier handles absence, and
        /// an empty list passes All trivially.
        /// </summary>
        private static bool IsResourceInfoValid(string resourceName, IList<ResourceInfo> resourceInfo)
        {
            return resourceInfo == null || resourceInfo.All(i => string.Equals(i.Name, resourceName, StringComparison.Ordinal));
        }

        private static bool AreResourcesValid(IList<IModel<string>> resources)
        {
            if (resources != null)
            {
                return resources.All(i => i != null);
            }

            return true;
        }

        public UserIdentity User { get; }

        public string ResourceName { get; }

        public ResourceChangeAction ResourceAction { get; }

        public IReadOnlyList<ResourceInfo> ResourceInfo { get; }

        public IReadOnlyList<IModel<string>> Resources { get; }

        /// <summary>
        /// Internal so the generic subclass's constructors can wrap a single info the same way.
        /// </summary>
        internal static IList<ResourceInfo> CreateResourceInfoListOrDefault(ResourceInfo resourceInfo)
        {
            if (resourceInfo == null)
            {
                return null;
            }

            return new List<ResourceInfo> { resourceInfo };
        }

        internal static IList<IModel<string>> CreateResourceListOrDefault(IModel<string> resource)
        {
            if (resource == null)
            {
                return null;
            }

            return new List<IModel<string>> { resource };
        }
    }
}
