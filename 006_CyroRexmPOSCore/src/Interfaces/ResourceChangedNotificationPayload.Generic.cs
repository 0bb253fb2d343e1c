/*
 * Typed variant of the resource change payload that keeps the changed models as TModel as well as
 * in the base list of IModel<string>. Every constructor funnels into the five-argument one. That
 * constructor hands the models to the base constructor, which checks the user, resource name, info
 * and models, and then stores the same list as typed Resources. Create rebuilds a typed payload
 * from an untyped one and re-runs those checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.Data;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.mPOS.Core.Interfaces
{
    public class ResourceChangedNotificationPayload<TModel> : ResourceChangedNotificationPayload
        where TModel : class, IModel<string>
    {
        /// <summary>
        /// The name is taken from the resource info, and null-conditional access keeps the chained
        /// call from dereferencing a null argument before the base constructor runs.
        /// </summary>
        public ResourceChangedNotificationPayload(UserIdentity user, ResourceChangeAction action, ResourceInfo resourceInfo)
            : this(user, resourceInfo?.Name, action, resourceInfo, (TModel)null)
        {
            if (resourceInfo == null)
            {
                throw new ArgumentNullException(nameof(resourceInfo));
            }
        }

        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, TModel model)
            : this(user, resourceName, action, (ResourceInfo)null, model)
        {
        }

        /// <summary>
        /// Single values are wrapped into one-element lists, or null when absent, so the base
        /// checks see either a real entry or nothing.
        /// </summary>
        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, ResourceInfo resourceInfo, TModel resource)
            : this(user, resourceName, action, CreateResourceInfoListOrDefault(resourceInfo), CreateResourceListOrDefault(resource))
        {
        }

        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, IList<ResourceInfo> resourceInfo)
            : this(user, resourceName, action, resourceInfo, (IList<TModel>)null)
        {
        }

        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, IList<TModel> models)
            : this(user, resourceName, action, (IList<ResourceInfo>)null, models)
        {
        }

        /// <summary>
        /// This constructor accepts a payload built from resource info alone, as the base class does;
        /// the typed Resources list is then null.
        /// </summary>
        public ResourceChangedNotificationPayload(UserIdentity user, string resourceName, ResourceChangeAction action, IList<ResourceInfo> resourceInfo, IList<TModel> resources)
            : base(user, resourceName, action, resourceInfo, CreateResourceListOrDefault(resources))
        {
            // This Resources hides the base property of the same name, and both come from the same
            // resources argument.
            ReadOnlyCollection<TModel> resourcesToUse = resources?.ToReadOnlyCollection();

            if (resourcesToUse == null && resourceInfo == null)
            {
                throw new ArgumentNullException(nameof(resources));
            }

            Resources = resourcesToUse;
        }

        public static ResourceChangedNotificationPayload<TModel> Create(ResourceChangedNotificationPayload payload)
        {
            if (payload == null)
            {
                throw new ArgumentNullException(nameof(payload));
            }

            // Every element of the untyped Resources must be a TModel, because Cast throws
            // InvalidCastException when ToList reaches one that is not.
            var resourceInfo = payload.ResourceInfo?.ToList();
            var resources = payload.Resources?.Cast<TModel>().ToList();

            return new ResourceChangedNotificationPayload<TModel>(
                payload.User,
                payload.ResourceName,
                payload.ResourceAction,
                resourceInfo,
                resources);
        }

        public IReadOnlyList<TModel> Resources { get; }

        private static IList<TModel> CreateResourceListOrDefault(TModel model)
        {
            if (model == null)
            {
                return null;
            }

            return new List<TModel> { model };
        }

        /// <summary>
        /// Upcasts each model so the list can be passed to the base constructor, which takes
        /// IList&lt;IModel&lt;string&gt;&gt;.
        /// </summary>
        private static IList<IModel<string>> CreateResourceListOrDefault(IList<TModel> resources)
        {
            if (resources == null)
            {
                return null;
            }

            return resources.Select(i => (IModel<string>)i).ToList();
        }
    }
}
