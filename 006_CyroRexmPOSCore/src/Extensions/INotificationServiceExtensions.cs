/*
 * Provides overloads for announcing that resources were created, updated, deleted or changed,
 * layered so that each call ends in one of four core methods that wrap a payload in a notification
 * request and hand it to RaiseAsync. Principal overloads only reject a null user and pass its
 * identity on. Identity Created, Updated and Deleted overloads only fix the action. The core
 * methods come in single and list forms, each either typed by model or carrying ResourceInfo
 * descriptors, and each records the acting user through UserIdentity.Create.
 */
namespace CyroRex.mPOS.Core.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using CyroRex.Common;
    using CyroRex.Common.Extensions;
    using CyroRex.Data;
    using CyroRex.mPOS.Core.Interfaces;
    using CyroRex.mPOS.Core.Events;
    using CyroRex.mPOS.Core.Models.Security;
    using System.Runtime.CompilerServices;

    public static class INotificationServiceExtensions
    {
        #region Principal
        /// <summary>
        /// The null check has to come before GetIdentity is called on the user; every principal
        /// overload here follows the same check-then-forward pattern.
        /// </summary>
        public static Task RaiseResourceCreatedAsync<TModel>(this INotificationService self, IPortosPrincipal user, string resourceName, TModel resource, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            // Passes the principal's identity to the identity overload, which maps it to
            // RaiseResourceChangedAsync with the Created action.
            return RaiseResourceCreatedAsync(self, user.GetIdentity(), resourceName, resource, cancellationToken);
        }

        public static Task RaiseResourceUpdatedAsync<TModel>(this INotificationService self, IPortosPrincipal user, string resourceName, TModel resource, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            return RaiseResourceUpdatedAsync(self, user.GetIdentity(), resourceName, resource, cancellationToken);
        }

        /// <summary>
        /// Deletion notifications still carry the full resource instance, so callers pass the
        /// removed model and not only its key.
        /// </summary>
        public static Task RaiseResourceDeletedAsync<TModel>(this INotificationService self, IPortosPrincipal user, string resourceName, TModel resource, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            return RaiseResourceDeletedAsync(self, user.GetIdentity(), resourceName, resource, cancellationToken);
        }

        /// <summary>
        /// Lets the caller supply an action that is known only at run time, for example after an
        /// upsert has decided between Created and Updated.
        /// </summary>
        public static Task RaiseResourceChangedAsync<TModel>(this INotificationService self, IPortosPrincipal user, string resourceName, ResourceChangeAction action, TModel resource, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            return RaiseResourceChangedAsync(self, user.GetIdentity(), resourceName, action, resource, cancellationToken);
        }

        /// <summary>
        /// Descriptor form for callers without a typed model; unlike the list ResourceInfo
        /// overload, it has no resource name parameter.
        /// </summary>
        public static Task RaiseResourceChangedAsync(this INotificationService self, IPortosPrincipal user, ResourceChangeAction action, ResourceInfo resourceInfo, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            return RaiseResourceChangedAsync(self, user.GetIdentity(), action, resourceInfo, cancellationToken);
        }
        #endregion

        #region Identity
        /// <summary>
        /// Identity overloads do no null check on identity; what happens on null depends on
        /// UserIdentity.Create.
        /// </summary>
        public static Task RaiseResourceCreatedAsync<TModel>(this INotificationService self, IPortosIdentity identity, string resourceName, TModel resource, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            return self.RaiseResourceChangedAsync(identity, resourceName, ResourceChangeAction.Created, resource, cancellationToken);
        }

        public static Task RaiseResourceUpdatedAsync<TModel>(this INotificationService self, IPortosIdentity identity, string resourceName, TModel resource, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            return self.RaiseResourceChangedAsync(identity, resourceName, ResourceChangeAction.Updated, resource, cancellationToken);
        }

        public static Task RaiseResourceDeletedAsync<TModel>(this INotificationService self, IPortosIdentity identity, string resourceName, TModel resource, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            return self.RaiseResourceChangedAsync(identity, resourceName, ResourceChangeAction.Deleted, resource, cancellationToken);
        }

        /// <summary>
        /// Core single-model path: it returns the RaiseAsync task without awaiting it, so an
        /// exception thrown while building the payload or request reaches the caller at once
        /// instead of being stored on the returned task.
        /// </summary>
        public static Task RaiseResourceChangedAsync<TModel>(this INotificationService self, IPortosIdentity identity, string resourceName, ResourceChangeAction action, TModel resource, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            // The identity is turned into a UserIdentity through UserIdentity.Create before it is
            // stored on the payload together with the name, action and model.
            var payload = new ResourceChangedNotificationPayload<TModel>(UserIdentity.Create(identity), resourceName, action, resource);
            var request = new ResourceChangedNotificationRequest<TModel>(payload);

            return self.RaiseAsync(request, cancellationToken);
        }

        /// <summary>
        /// Same shape as the typed core method, but the payload holds a ResourceInfo descriptor
        /// instead of a model and has no resource name.
        /// </summary>
        public static Task RaiseResourceChangedAsync(this INotificationService self, IPortosIdentity identity, ResourceChangeAction action, ResourceInfo resourceInfo, CancellationToken cancellationToken)
        {
            var payload = new ResourceChangedNotificationPayload(UserIdentity.Create(identity), action, resourceInfo);
            var request = new ResourceChangedNotificationRequest(payload);

            return self.RaiseAsync(request, cancellationToken);
        }
        #endregion

        #region IList (Principal)
        /// <summary>
        /// List overloads follow the single-resource chain, but all resources go into one
        /// notification instead of one notification per item.
        /// </summary>
        public static Task RaiseResourceCreatedAsync<TModel>(this INotificationService self, IPortosPrincipal user, string resourceName, IList<TModel> resources, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            return RaiseResourceCreatedAsync(self, user.GetIdentity(), resourceName, resources, cancellationToken);
        }

        public static Task RaiseResourceUpdatedAsync<TModel>(this INotificationService self, IPortosPrincipal user, string resourceName, IList<TModel> resources, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            return RaiseResourceUpdatedAsync(self, user.GetIdentity(), resourceName, resources, cancellationToken);
        }

        public static Task RaiseResourceDeletedAsync<TModel>(this INotificationService self, IPortosPrincipal user, string resourceName, IList<TModel> resources, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            return RaiseResourceDeletedAsync(self, user.GetIdentity(), resourceName, resources, cancellationToken);
        }

        public static Task RaiseResourceChangedAsync<TModel>(this INotificationService self, IPortosPrincipal user, string resourceName, ResourceChangeAction action, IList<TModel> resources, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            return RaiseResourceChangedAsync(self, user.GetIdentity(), resourceName, action, resources, cancellationToken);
        }

        /// <summary>
        /// Unlike the single ResourceInfo overload, this one takes a resource name and passes it to
        /// the payload next to the descriptor list.
        /// </summary>
        public static Task RaiseResourceChangedAsync(this INotificationService self, IPortosPrincipal user, string resourceName, ResourceChangeAction action, IList<ResourceInfo> resourceInfo, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            return RaiseResourceChangedAsync(self, user.GetIdentity(), resourceName, action, resourceInfo, cancellationToken);
        }
        #endregion

        #region IList (Identity)
        /// <summary>
        /// Fixes the Created action and forwards to the list core method; the Updated and Deleted
        /// overloads below do the same with their own actions.
        /// </summary>
        public static Task RaiseResourceCreatedAsync<TModel>(this INotificationService self, IPortosIdentity identity, string resourceName, IList<TModel> resources, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            return self.RaiseResourceChangedAsync(identity, resourceName, ResourceChangeAction.Created, resources, cancellationToken);
        }

        public static Task RaiseResourceUpdatedAsync<TModel>(this INotificationService self, IPortosIdentity identity, string resourceName, IList<TModel> resources, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            return self.RaiseResourceChangedAsync(identity, resourceName, ResourceChangeAction.Updated, resources, cancellationToken);
        }

        public static Task RaiseResourceDeletedAsync<TModel>(this INotificationService self, IPortosIdentity identity, string resourceName, IList<TModel> resources, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            return self.RaiseResourceChangedAsync(identity, resourceName, ResourceChangeAction.Deleted, resources, cancellationToken);
        }

        /// <summary>
        /// Unlike the single-model core method, this one is async and awaits RaiseAsync, so an
        /// exception thrown while building the payload or request is captured in the returned task
        /// instead of being thrown at the call site.
        /// </summary>
        public static async Task RaiseResourceChangedAsync<TModel>(this INotificationService self, IPortosIdentity identity, string resourceName, ResourceChangeAction action, IList<TModel> resources, CancellationToken cancellationToken) where TModel : class, IModel<string>
        {
            // No count check is made here, so an empty list is still passed to the payload
            // constructor and, if that succeeds, raised as a request.
            var payload = new ResourceChangedNotificationPayload<TModel>(UserIdentity.Create(identity), resourceName, action, resources);
            var request = new ResourceChangedNotificationRequest<TModel>(payload);

            await self.RaiseAsync(request, cancellationToken);
        }

        /// <summary>
        /// Descriptor list counterpart with the same await-based error behaviour as the typed list
        /// method, carrying the resource name next to the ResourceInfo list.
        /// </summary>
        public static async Task RaiseResourceChangedAsync(this INotificationService self, IPortosIdentity identity, string resourceName, ResourceChangeAction action, IList<ResourceInfo> resourceInfo, CancellationToken cancellationToken)
        {
            var payload = new ResourceChangedNotificationPayload(UserIdentity.Create(identity), resourceName, action, resourceInfo);
            var request = new ResourceChangedNotificationRequest(payload);

            await self.RaiseAsync(request, cancellationToken);
        }
        #endregion
    }
}
