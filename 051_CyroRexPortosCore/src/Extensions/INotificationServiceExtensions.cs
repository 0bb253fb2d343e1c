/*
 * Turns resource changes into ResourceChangedNotificationRequest messages and hands them to
 * INotificationService.RaiseAsync. Overloads that take an IPortosPrincipal reject a null user and
 * forward user.GetIdentity(). The Created, Updated and Deleted overloads fix the action and call
 * the matching identity-based RaiseResourceChangedAsync, which builds the payload. Each payload
 * carries UserIdentity.Create of the acting identity plus one of four things: a resource, a
 * ResourceInfo, a list of resources or a list of ResourceInfo. RaiseResourceChangedRequest
 * packages an action with resource details, so a caller can build it first and raise it later
 * through the request-taking overload.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Security;

namespace CyroRex.Portos.Core.Extensions
{
    /// <summary>
    /// All three properties are get-only and are set only by the constructor. Resource is optional,
    /// so a request can describe a change through ResourceInfo alone.
    /// </summary>
    public sealed class RaiseResourceChangedRequest
    {
        public RaiseResourceChangedRequest(ResourceChangeAction action, ResourceInfo resourceInfo, IResource resource = null)
        {
            Action = action;
            ResourceInfo = resourceInfo;
            Resource = resource;
        }


        public ResourceChangeAction Action { get; }
        public ResourceInfo ResourceInfo { get; }
        public IResource Resource { get; }


        /// <summary>
        /// Derives ResourceInfo from the resource itself, so callers do not supply it. If
        /// GetResourceInfo yields no value, this throws InvalidOperationException instead of
        /// creating a request.
        /// </summary>
        public static RaiseResourceChangedRequest Create(ResourceChangeAction action, IResource resource)
        {
            // The 'is var' pattern always matches; it only captures the nullable result once, so
            // HasValue and Value read the same value.
            var resourceInfo = resource.GetResourceInfo() is var resourceInfoValue && resourceInfoValue.HasValue
                ? resourceInfoValue.Value
                : throw new InvalidOperationException("Unable to get resource info.");

            return new RaiseResourceChangedRequest(action, resourceInfo, resource);
        }
    }

    public static class INotificationServiceExtensions
    {
        /// <summary>
        /// Unlike the other principal overloads, this takes the identity from user.Identity rather
        /// than user.GetIdentity(). The method is not async, so the ArgumentNullException reaches
        /// the caller at call time, not inside the returned Task.
        /// </summary>
        public static Task RaiseResourceChangedAsync(this INotificationService self, IPortosPrincipal user, RaiseResourceChangedRequest request, CancellationToken cancellationToken = default)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            // The notification name comes from the request's ResourceInfo. The resource may be
            // null when the request was created without one.
            var payload = new ResourceChangedNotificationPayload(UserIdentity.Create(user.Identity),
                                                                 request.ResourceInfo.Name,
                                                                 request.Action,
                                                                 request.ResourceInfo,
                                                                 request.Resource);

            // Both extra constructor arguments are left null here, as in every other overload in
            // this class.
            var notificationRequest = new ResourceChangedNotificationRequest(payload, null, null);

            return self.RaiseAsync(notificationRequest, cancellationToken);
        }


        #region Single resource notification

        /// <summary>
        /// In this region, principal overloads check only the user, then delegate to the identity
        /// overload of the same name. Because they are not async, their ArgumentNullException is
        /// thrown synchronously to the caller.
        /// </summary>
        public static Task RaiseResourceCreatedAsync(this INotificationService self,
                                                     IPortosPrincipal user,
                                                     IResource resource,
                                                     CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            // Forwarding through GetIdentity() means principal callers and identity-only callers
            // share one path that builds the payload.
            return RaiseResourceCreatedAsync(self, user.GetIdentity(), resource, cancellationToken);
        }


        public static Task RaiseResourceUpdatedAsync(this INotificationService self,
                                                     IPortosPrincipal user,
                                                     IResource resource,
                                                     CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            return RaiseResourceUpdatedAsync(self, user.GetIdentity(), resource, cancellationToken);
        }


        public static Task RaiseResourceDeletedAsync(this INotificationService self,
                                                     IPortosPrincipal user,
                                                     IResource resource,
                                                     CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            return RaiseResourceDeletedAsync(self, user.GetIdentity(), resource, cancellationToken);
        }


        /// <summary>
        /// Lets callers pass an action computed at runtime, such as one from
        /// GetResourceChangeAction on a delta, instead of choosing a fixed Created, Updated or
        /// Deleted overload.
        /// </summary>
        public static Task RaiseResourceChangedAsync(this INotificationService self,
                                                     IPortosPrincipal user,
                                                     ResourceChangeAction action,
                                                     IResource resource,
                                                     CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            return RaiseResourceChangedAsync(self, user.GetIdentity(), action, resource, cancellationToken);
        }


        /// <summary>
        /// Takes a ResourceInfo instead of a resource, so the resulting payload carries no resource
        /// object.
        /// </summary>
        public static Task RaiseResourceChangedAsync(this INotificationService self,
                                                     IPortosPrincipal user,
                                                     ResourceChangeAction action,
                                                     ResourceInfo resourceInfo,
                                                     CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            return RaiseResourceChangedAsync(self, user.GetIdentity(), action, resourceInfo, cancellationToken);
        }


        /// <summary>
        /// These three fix the action to Created, Updated or Deleted and forward to the
        /// identity-based RaiseResourceChangedAsync; the action is the only thing that differs
        /// between them.
        /// </summary>
        public static Task RaiseResourceCreatedAsync(this INotificationService self,
                                                     IPortosIdentity identity,
                                                     IResource resource,
                                                     CancellationToken cancellationToken)
        {
            return RaiseResourceChangedAsync(self, identity, ResourceChangeAction.Created, resource, cancellationToken);
        }


        public static Task RaiseResourceUpdatedAsync(this INotificationService self,
                                                     IPortosIdentity identity,
                                                     IResource resource,
                                                     CancellationToken cancellationToken)
        {
            return RaiseResourceChangedAsync(self, identity, ResourceChangeAction.Updated, resource, cancellationToken);
        }


        public static Task RaiseResourceDeletedAsync(this INotificationService self,
                                                     IPortosIdentity identity,
                                                     IResource resource,
                                                     CancellationToken cancellationToken)
        {
            return RaiseResourceChangedAsync(self, identity, ResourceChangeAction.Deleted, resource, cancellationToken);
        }


        /// <summary>
        /// Builds the single-resource payload. The resource info is read from the resource, its
        /// Name is passed separately as the payload name, and the resource object itself is
        /// attached.
        /// </summary>
        public static Task RaiseResourceChangedAsync(this INotificationService self,
                                                     IPortosIdentity identity,
                                                     ResourceChangeAction action,
                                                     IResource resource,
                                                     CancellationToken cancellationToken)
        {
            // If the resource reports no ResourceInfo, this fails with InvalidOperationException
            // before anything is raised.
            var resourceInfo = resource.GetResourceInfo() is var resourceInfoValue && resourceInfoValue.HasValue
                ? resourceInfoValue.Value
                : throw new InvalidOperationException("Unable to get resource info.");

            var payload = new ResourceChangedNotificationPayload(UserIdentity.Create(identity), resourceInfo.Name, action, resourceInfo, resource);
            var request = new ResourceChangedNotificationRequest(payload, null, null);

            return self.RaiseAsync(request, cancellationToken);
        }


        public static Task RaiseResourceChangedAsync(this INotificationService self,
                                                     IPortosIdentity identity,
                                                     ResourceChangeAction action,
                                                     ResourceInfo resourceInfo,
                                                     CancellationToken cancellationToken)
        {
            // Uses the three-argument payload constructor, so no separate name and no resource
            // object are passed.
            var payload = new ResourceChangedNotificationPayload(UserIdentity.Create(identity), action, resourceInfo);
            var request = new ResourceChangedNotificationRequest(payload, null, null);

            return self.RaiseAsync(request, cancellationToken);
        }

        #endregion


        #region Multiple resources notification

        /// <summary>
        /// Same layering as the single-resource region, except that one notification covers the
        /// whole list instead of one request per item.
        /// </summary>
        public static Task RaiseResourceCreatedAsync(this INotificationService self,
                                                     IPortosPrincipal user,
                                                     IList<IResource> resources,
                                                     CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            return RaiseResourceCreatedAsync(self, user.GetIdentity(), resources, cancellationToken);
        }


        public static Task RaiseResourceUpdatedAsync(this INotificationService self,
                                                     IPortosPrincipal user,
                                                     IList<IResource> resources,
                                                     CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            return RaiseResourceUpdatedAsync(self, user.GetIdentity(), resources, cancellationToken);
        }


        public static Task RaiseResourceDeletedAsync(this INotificationService self,
                                                     IPortosPrincipal user,
                                                     IList<IResource> resources,
                                                     CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            return RaiseResourceDeletedAsync(self, user.GetIdentity(), resources, cancellationToken);
        }


        /// <summary>
        /// List counterpart of the runtime-action overload; the given action applies to every
        /// resource in the list.
        /// </summary>
        public static Task RaiseResourceChangedAsync(this INotificationService self,
                                                     IPortosPrincipal user,
                                                     ResourceChangeAction action,
                                                     IList<IResource> resources,
                                                     CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            return RaiseResourceChangedAsync(self, user.GetIdentity(), action, resources, cancellationToken);
        }


        public static Task RaiseResourceChangedAsync(this INotificationService self,
                                                     IPortosPrincipal user,
                                                     ResourceChangeAction action,
                                                     IList<ResourceInfo> resourceInfo,
                                                     CancellationToken cancellationToken)
        {
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            return RaiseResourceChangedAsync(self, user.GetIdentity(), action, resourceInfo, cancellationToken);
        }


        /// <summary>
        /// As in the single region, these only fix the action and forward the whole list unchanged.
        /// </summary>
        public static Task RaiseResourceCreatedAsync(this INotificationService self,
                                                     IPortosIdentity identity,
                                                     IList<IResource> resources,
                                                     CancellationToken cancellationToken)
        {
            return RaiseResourceChangedAsync(self, identity, ResourceChangeAction.Created, resources, cancellationToken);
        }


        public static Task RaiseResourceUpdatedAsync(this INotificationService self,
                                                     IPortosIdentity identity,
                                                     IList<IResource> resources,
                                                     CancellationToken cancellationToken)
        {
            return RaiseResourceChangedAsync(self, identity, ResourceChangeAction.Updated, resources, cancellationToken);
        }


        public static Task RaiseResourceDeletedAsync(this INotificationService self,
                                                     IPortosIdentity identity,
                                                     IList<IResource> resources,
                                                     CancellationToken cancellationToken)
        {
            return RaiseResourceChangedAsync(self, identity, ResourceChangeAction.Deleted, resources, cancellationToken);
        }


        /// <summary>
        /// This method is async, so anything thrown while building the payload, including by
        /// UserIdentity.Create, surfaces through the returned Task rather than at call time.
        /// </summary>
        public static async Task RaiseResourceChangedAsync(this INotificationService self,
                                                           IPortosIdentity identity,
                                                           ResourceChangeAction action,
                                                           IList<IResource> resources,
                                                           CancellationToken cancellationToken)
        {
            // The whole list goes into a single payload; nothing in this method checks for an
            // empty list.
            var payload = new ResourceChangedNotificationPayload(UserIdentity.Create(identity), action, resources);
            var request = new ResourceChangedNotificationRequest(payload, null, null);

            await self.RaiseAsync(request, cancellationToken);
        }


        /// <summary>
        /// Mirrors the resource-list overload with info records instead of resources, giving a
        /// payload without resource objects.
        /// </summary>
        public static async Task RaiseResourceChangedAsync(this INotificationService self,
                                                           IPortosIdentity identity,
                                                           ResourceChangeAction action,
                                                           IList<ResourceInfo> resourceInfo,
                                                           CancellationToken cancellationToken)
        {
            var payload = new ResourceChangedNotificationPayload(UserIdentity.Create(identity), action, resourceInfo);
            var request = new ResourceChangedNotificationRequest(payload, null, null);

            await self.RaiseAsync(request, cancellationToken);
        }

        #endregion
    }
}
