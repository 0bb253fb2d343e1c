/*
 * Keeps an in-memory registry of notification subscriptions and sends raised notification requests
 * to the subscribed connections through a transport. NotificationServerService turns each client
 * into a SubscriptionContextSubscriber and passes subscribe and unsubscribe calls to
 * SubscriptionManager, which stores subscriber and request pairs in a locked set. On RaiseAsync
 * the service asks the manager for matching subscriptions and keeps one per connection. For each
 * one it checks expiry, consults NotificationGuardService, strips resource details for subscribers
 * without an authenticated user, drops the sender's own connection and sends. Expiry is checked
 * before the loop and again for each subscriber, and the first expired check ends the whole raise.
 */
using Microsoft.Extensions.Logging;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Notifications.Server
{
    /// <summary>
    /// Helpers that decide whether a UserIdentity counts as signed in and build the identifier used
    /// in log messages.
    /// </summary>
    public static class UserIdentityExtensions
    {
        /// <summary>
        /// A null identity yields false rather than throwing, which lets callers pass a
        /// subscriber's possibly null User straight in; both UserName and DeviceName must be
        /// non-empty.
        /// </summary>
        public static bool IsAuthenticated(this UserIdentity self) => self != null && !string.IsNullOrEmpty(self.UserName) && !string.IsNullOrEmpty(self.DeviceName);

        /// <summary>
        /// Throws on null, so callers in this file guard with the null-conditional operator
        /// (User?.GetUserId()) and log an empty part instead of failing.
        /// </summary>
        public static string GetUserId(this UserIdentity identity)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            // For UserName "clerk" and DeviceName "pos1" the result is "clerk@pos1"; empty parts
            // are not rejected here.
            return identity.UserName + "@" + identity.DeviceName;
        }
    }


    /// <summary>
    /// Describes who is calling the server: a connection plus the principal behind it, or the
    /// system itself when both are absent.
    /// </summary>
    public sealed class NotificationServerServiceClient
    {
        /// <summary>
        /// Both values are null, which is exactly the state IsSystem tests for.
        /// </summary>
        private NotificationServerServiceClient() : this(default, default)
        {

        }

        public NotificationServerServiceClient(string connectionId, PortosPrincipal user)
        {
            ConnectionId = connectionId;
            User = user;
        }

        /// <summary>
        /// Shared instance for raises that do not come from a client connection;
        /// ToNotificationSender maps it to NotificationSender.System.
        /// </summary>
        public static NotificationServerServiceClient System { get; } = new NotificationServerServiceClient();

        public string ConnectionId { get; }

        public PortosPrincipal User { get; }

        /// <summary>
        /// Based purely on the two values, so a client built with the public constructor from two
        /// nulls is also treated as the system.
        /// </summary>
        public bool IsSystem => ConnectionId is null && User is null;
    }

    /// <summary>
    /// Thread-safe store of subscriber and subscription request pairs; every read and write takes a
    /// lock on the set itself.
    /// </summary>
    public sealed class SubscriptionManager : ISubscriptionManager
    {
        /// <summary>
        /// Guarded by lock (items); the comparer passed in the constructor decides which entries
        /// the set treats as duplicates.
        /// </summary>
        private readonly HashSet<SubscriptionContext> items;

        public SubscriptionManager()
        {
            items = new HashSet<SubscriptionContext>(new Comparers.ClientSubscriptionContextComparer());
        }

        /// <summary>
        /// Adds the pair only if the same subscriber has no equal request yet, so repeated
        /// subscribe calls are harmless and leave a single entry.
        /// </summary>
        public void Subscribe(SubscriptionContextSubscriber subscriber, NotificationEventSubscriptionRequest request)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }

            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // The lookup and the add happen under one lock so two concurrent subscribes cannot
            // both miss the entry and insert it twice; the nested lock taken by the lookup is
            // allowed because Monitor locks are reentrant.
            lock (items)
            {
                var candidate = FindMatchingCandidate(subscriber, request);

                // Subscriber matching uses the value equality of SubscriptionContextSubscriber
                // (connection ID and user), and the request must be equal by its own Equals.
                if (candidate == null)
                {
                    candidate = new SubscriptionContext(subscriber, request);
                    items.Add(candidate);
                }
            }

        }

        public void Subscribe(SubscriptionContextSubscriber subscriber, ResourceChangedNotificationEventSubscriptionRequest request)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }

            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            lock (items)
            {
                var candidate = FindMatchingCandidate(subscriber, request);

                if (candidate == null)
                {
                    candidate = new SubscriptionContext(subscriber, request);
                    items.Add(candidate);
                }
            }
        }

        /// <summary>
        /// Removes at most one entry, the one found for this subscriber with an equal request; no
        /// match is a silent no-op.
        /// </summary>
        public void Unsubscribe(SubscriptionContextSubscriber subscriber, NotificationEventSubscriptionRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            lock (items)
            {
                var candidate = Find(subscriber, request);

                if (candidate != null)
                {
                    items.Remove(candidate);
                }
            }
        }

        public void Unsubscribe(SubscriptionContextSubscriber subscriber, ResourceChangedNotificationEventSubscriptionRequest request)
        {
            lock (items)
            {
                var candidate = Find(subscriber, request);

                if (candidate != null)
                {
                    items.Remove(candidate);
                }
            }
        }

        /// <summary>
        /// Removes every subscription of the given user name across all devices and connections;
        /// the match is ordinal, so "Clerk" and "clerk" differ, and entries without a user are
        /// never removed.
        /// </summary>
        public void UnsubscribeUser(string userName)
        {
            lock (items)
            {
                items.RemoveWhere(i => i.Subscriber.User != null && string.Equals(i.Subscriber.User.UserName, userName, StringComparison.Ordinal));
            }
        }

        /// <summary>
        /// Matches by the == operator of UserIdentity, so what counts as the same user depends on
        /// how that type defines equality.
        /// </summary>
        public void Unsubscribe(UserIdentity user)
        {
            lock (items)
            {
                items.RemoveWhere(i => i.Subscriber.User != null && i.Subscriber.User == user);
            }
        }

        /// <summary>
        /// Removes all subscriptions whose subscriber equals the argument by connection ID and
        /// user, whatever the requests are.
        /// </summary>
        public void Unsubscribe(SubscriptionContextSubscriber user)
        {
            lock (items)
            {
                items.RemoveWhere(i => i.Subscriber == user);
            }
        }

        /// <summary>
        /// Returns an array built under the lock, so callers can enumerate it after the lock is
        /// released while other threads keep changing the set.
        /// </summary>
        public IEnumerable<SubscriptionContext> GetMatchingSubscriptions(NotificationRequestBase request)
        {
            lock (items)
            {
                // Which entries match is decided by each stored request's Matches implementation.
                return items.Where(i => i.Subscription.Matches(request)).ToArray();
            }
        }

        private SubscriptionContext FindMatchingCandidate(SubscriptionContextSubscriber subscriber, NotificationEventSubscriptionRequest request)
        {
            return Find(subscriber, request); // has identical logic
        }

        /// <summary>
        /// The same search as the matching Find overload, restricted to stored requests of the
        /// resource-changed kind.
        /// </summary>
        private SubscriptionContext FindMatchingCandidate(SubscriptionContextSubscriber subscriber, ResourceChangedNotificationEventSubscriptionRequest request)
        {
            lock (items)
            {
                return items
                        .Where(i => i.Subscription is ResourceChangedNotificationEventSubscriptionRequest)
                        .Where(i => i.Subscriber == subscriber)
                        .FirstOrDefault(i => i.Subscription.Equals(request));
            }
        }


        /// <summary>
        /// Linear scan over the whole set; the type filter keeps plain event subscriptions apart
        /// from resource-changed ones when comparing requests.
        /// </summary>
        private SubscriptionContext Find(SubscriptionContextSubscriber subscriber, NotificationEventSubscriptionRequest request)
        {
            lock (items)
            {
                return items
                        .Where(i => i.Subscription is NotificationEventSubscriptionRequest)
                        .Where(i => i.Subscriber == subscriber)
                        .FirstOrDefault(i => i.Subscription.Equals(request));
            }
        }

        private SubscriptionContext Find(SubscriptionContextSubscriber subscriber, ResourceChangedNotificationEventSubscriptionRequest request)
        {
            lock (items)
            {
                return items
                        .Where(i => i.Subscription is ResourceChangedNotificationEventSubscriptionRequest)
                        .Where(i => i.Subscriber == subscriber)
                        .FirstOrDefault(i => i.Subscription.Equals(request));
            }
        }
    }

    /// <summary>
    /// Hook consulted before each emit; it may prepare a reduced copy of a resource-changed
    /// notification, but in every case it lets the emit proceed.
    /// </summary>
    internal sealed class NotificationGuardService : INotificationGuardService
    {
        public NotificationGuardService()
        {

        }

        /// <summary>
        /// Builds the resource list from ResourceInfo when present, otherwise from Resources paired
        /// with ResourceName, and tests whether the subscriber may read every entry.
        /// </summary>
        public bool OnBeforeEmit(SubscriptionContextSubscriber subscriber, NotificationRequestBase notificationRequest, Notification notification)
        {
            if (notificationRequest is ResourceChangedNotificationRequest resourceRequest && resourceRequest.Payload != null)
            {
                // The ToList call materializes the sequence once so the All check below does not
                // re-run the projection.
                var resourceInfoList = (resourceRequest.Payload.ResourceInfo
                                        ?? resourceRequest.Payload.Resources.Select(r => ResourceInfo.Create(resourceRequest.Payload.ResourceName, r))).ToList();

                // If any resource fails CanRead, a new payload is built from the same user, name,
                // action and list with null as its last argument.
                if (!resourceInfoList.All(r => CanRead(subscriber, r)))
                {
                    var resourceChangedPayload = resourceRequest.Payload;

                    if (resourceChangedPayload != null)
                    {
                        resourceChangedPayload = new ResourceChangedNotificationPayload(resourceChangedPayload.User, resourceChangedPayload.ResourceName, resourceChangedPayload.ResourceAction, resourceInfoList, null);
                    }

                    notification = Notification.From(notification, _ => NotificationPayload.FromValue(resourceChangedPayload));
                }
            }

            // The return value is the only result the caller sees; a false would make RaiseAsync
            // skip this subscriber.
            return true; // emmit notification always
        }

        /// <summary>
        /// Ignores the resource and depends only on the subscriber: false when there is no user,
        /// otherwise whether UserName and DeviceName are both set.
        /// </summary>
        private bool CanRead(SubscriptionContextSubscriber subscriber, ResourceInfo resourceInfo)
        {
            var user = subscriber.User;

            if (user is null)
            {
                return false;
            }

            return user.IsAuthenticated();
        }
    }

    /// <summary>
    /// Entry point used by the hosting layer for subscribing, unsubscribing and raising
    /// notifications; it owns its subscription manager and guard unless they are injected through
    /// the private constructor.
    /// </summary>
    public sealed class NotificationServerService : INotificationServerService, IDisposable
    {
        private readonly INotificationServerServiceTransport transport;
        private readonly INotificationGuardService notificationGuardService;
        private readonly ISubscriptionManager subscribers;
        private readonly ILogger<NotificationServerService> logger;
        private bool disposedValue;

        /// <summary>
        /// Public construction always wires a fresh SubscriptionManager and
        /// NotificationGuardService, so each service instance keeps its own independent
        /// subscription state.
        /// </summary>
        public NotificationServerService(INotificationServerServiceTransport transport, ILogger<NotificationServerService> logger)
            : this(transport,
                   new SubscriptionManager(),
                   new NotificationGuardService(),
                   logger)
        {
        }

        /// <summary>
        /// Every dependency is mandatory; a null one fails construction immediately instead of at
        /// the first notification.
        /// </summary>
        private NotificationServerService(INotificationServerServiceTransport transport,
            ISubscriptionManager subscriptionManager,
            INotificationGuardService notificationGuardService,
            ILogger<NotificationServerService> logger)
        {
            this.transport = transport ?? throw new ArgumentNullException(nameof(transport));
            subscribers = subscriptionManager ?? throw new ArgumentNullException(nameof(subscriptionManager));
            this.notificationGuardService = notificationGuardService ?? throw new ArgumentNullException(nameof(notificationGuardService));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// The subscriber is keyed by the client's connection and an identity built from its
        /// principal whether or not it is authenticated; a duplicate subscribe is ignored by the
        /// manager but still logged.
        /// </summary>
        public void Subscribe(NotificationServerServiceClient client, NotificationEventSubscriptionRequest request)
        {
            if (client is null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            // Dereferences client.User without a check, so the client must carry a principal here.
            var user = GetUserIdentity(client.User);
            var subscriber = new SubscriptionContextSubscriber(client.ConnectionId, user);

            subscribers.Subscribe(subscriber, request);
            LogUserSubscribed(subscriber, request);
        }

        public void Subscribe(NotificationServerServiceClient client, ResourceChangedNotificationEventSubscriptionRequest request)
        {
            if (client is null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            var user = GetUserIdentity(client.User);
            var subscriber = new SubscriptionContextSubscriber(client.ConnectionId, user);

            subscribers.Subscribe(subscriber, request);
            LogUserSubscribed(subscriber, request);
        }

        public void Unsubscribe(NotificationServerServiceClient client, NotificationEventSubscriptionRequest request)
        {
            if (client is null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            var user = GetUserIdentity(client.User);
            var subscriber = new SubscriptionContextSubscriber(client.ConnectionId, user);
            subscribers.Unsubscribe(subscriber, request);
            LogUserUnsubscribed(subscriber, request);
        }

        public void Unsubscribe(NotificationServerServiceClient client, ResourceChangedNotificationEventSubscriptionRequest request)
        {
            if (client is null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            var user = GetUserIdentity(client.User);
            var subscriber = new SubscriptionContextSubscriber(client.ConnectionId, user);
            subscribers.Unsubscribe(subscriber, request);
            LogUserUnsubscribed(subscriber, request);
        }

        /// <summary>
        /// Removes every subscription held by this client's subscriber, matched by connection ID
        /// and user.
        /// </summary>
        public void Unsubscribe(NotificationServerServiceClient client)
        {
            if (client is null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            // Here the subscriber comes from the extension, which leaves User null when the
            // principal is not authenticated, and not from GetUserIdentity as in the per-request
            // overloads.
            var subscriber = client.ToSubscriptionContextSubscriber();

            subscribers.Unsubscribe(subscriber);
            LogUserUnsubscribed(subscriber);
        }

        /// <summary>
        /// Public wrapper that converts the client to a NotificationSender, so the system client
        /// raises as NotificationSender.System.
        /// </summary>
        public async Task RaiseAsync(NotificationServerServiceClient client, NotificationRequestBase request, CancellationToken cancellationToken)
        {
            if (client is null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            var sender = client.ToNotificationSender();

            await RaiseAsync(sender, request, cancellationToken);
        }

        /// <summary>
        /// Null sender or request throws before any subscription lookup.
        /// </summary>
        private async Task RaiseAsync(NotificationSender sender, NotificationRequestBase request, CancellationToken cancellationToken)
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }

            if (request is null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            
            // Checked before the subscription lookup so an already expired request costs no work.
            if (request.IsExpired())
            {
                // Do not emit expired notifications.
                return;
            }

            // distinct by connection ID - prevent sending multiple notification to the same connection.
            var subscribersPerClient = subscribers.GetMatchingSubscriptions(request)
                                            .DistinctBy(i => i.Subscriber.ConnectionId)
                                            .GroupBy(s => s.Subscriber);


            // GroupBy uses the value equality of SubscriptionContextSubscriber, which includes the
            // connection ID; since the step above already left one entry per connection ID, each
            // group holds exactly one subscription.
            foreach (var subscriptionGroup in subscribersPerClient)
            {
                // Re-checked on each pass because earlier sends are awaited and time passes
                // between them.
                if (request.IsExpired())
                {
                    // Do not emit expired notifications.
                    logger.LogInformation("Notification request for event '{eventName}' is expired.", request.EventName);
                    // Ends the entire raise, not just this subscriber; later groups receive
                    // nothing.
                    return;
                }

                // A fresh Notification is created for each subscriber so that reducing it for one
                // subscriber cannot alter what another receives.
                var subscriber = subscriptionGroup.Key;
                var @event = Notification.Create(sender, request);

                // Only a false result from the guard skips the subscriber; the guard's own changes
                // to the notification are not read back here.
                if (!notificationGuardService.OnBeforeEmit(subscriber, request, @event))
                {
                    logger.LogInformation("Event '{eventName}' won't be emmited to client {userId}@{connectionId}.",
                                           @event.EventName, subscriber.User?.GetUserId(), subscriber.ConnectionId);
                    continue;
                }

                // For a subscriber without an authenticated user the resource-changed payload is
                // replaced by a rebuilt copy; otherwise the same notification comes back.
                @event = ReduceForSubscriber(subscriber, request, @event);
                
                // Checks the notification's own expiry, which can differ from the request-level
                // check above.
                if (@event.IsExpired())
                {
                    // Do not emit expired notifications.
                    logger.LogInformation("Event '{eventName}' is expired.", @event.EventName);
                    return; // exit this group and all others
                }

                // With one subscription per group this list normally has a single connection ID.
                var connections = subscriptionGroup.Select(g => g.Subscriber.ConnectionId).ToList();

                // A system sender has no connection ID, so nothing is removed and every subscriber
                // receives the event.
                if (!string.IsNullOrEmpty(sender.ConnectionId))
                {
                    // When the only subscriber is the sender, the list ends up empty and is still
                    // handed to the transport.
                    connections.Remove(sender.ConnectionId); // do not send to source client
                }

                // Logged once for each subscriber group, so one raise can produce several
                // identical lines.
                LogOnEvent(@event);

                // Sends are awaited one after another; the cancellation token is passed only to
                // the transport, and a transport exception stops the remaining sends.
                await transport.SendAsync(connections, @event, cancellationToken);
            }
        }

        /// <summary>
        /// Applies only to resource-changed requests with a payload; every other request returns
        /// the notification unchanged.
        /// </summary>
        private static Notification ReduceForSubscriber(SubscriptionContextSubscriber subscriber, NotificationRequestBase request, Notification notification)
        {
            if (request is ResourceChangedNotificationRequest resourceRequest && resourceRequest.Payload != null)
            {
                var payload = resourceRequest.Payload;
                var resourceInfoList = (payload.ResourceInfo
                                        ?? payload.Resources.Select(r => ResourceInfo.Create(payload.ResourceName, r))).ToList();

                // For example, Resources ["a","b"] with ResourceInfo null gives two entries built
                // from ResourceName; for a subscriber whose User is null the IsAuthenticated
                // extension returns false and a rebuilt payload is used, while an empty list never
                // triggers a rebuild.
                if (resourceInfoList.Count > 0 && !subscriber.User.IsAuthenticated())
                {
                    var reducedPayload = new ResourceChangedNotificationPayload(payload.User, payload.ResourceName, payload.ResourceAction, resourceInfoList, null);
                    return Notification.From(notification, _ => NotificationPayload.FromValue(reducedPayload));
                }
            }

            return notification;
        }

        /// <summary>
        /// Builds one readable line such as "Client clerk@pos1@c7 raised 'X' event created at T
        /// with reference ID R containing payload that expires at E", leaving out the parts that
        /// are absent.
        /// </summary>
        private void LogOnEvent(Notification @event)
        {
            var message = string.Empty;

            // A missing user yields empty name parts, as in "Client @@c7", rather than an
            // exception.
            message += @event.Sender != null
                           ? "Client " + @event.Sender.User?.UserName + "@" + @event.Sender.User?.DeviceName + "@" + @event.Sender.ConnectionId
                           : "System";

            message += string.Format(" raised '{0}' event created at {1}", @event.EventName, @event.CreatedAt);

            if (!string.IsNullOrEmpty(@event.ReferenceId))
            {
                message += " with reference ID " + @event.ReferenceId;
            }

            if (@event.Payload != null)
            {
                message += " containing payload";
            }

            if (@event.ExpiresAt.HasValue)
            {
                message += string.Format(" that expires at {0}", @event.ExpiresAt);
            }

            // The assembled text is passed as the message template, so it is logged as a single
            // string and not as structured values.
            logger.LogInformation(message);
        }

        /// <summary>
        /// The guard clauses make a null argument throw an exception rather than write an
        /// incomplete log line.
        /// </summary>
        private void LogUserUnsubscribed(SubscriptionContextSubscriber subscriber, NotificationEventSubscriptionRequestBase request)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }

            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            logger.LogInformation("Client `{userId}@{connectionId}` unsubscribed from `{eventName}` event.", subscriber.User?.GetUserId(), subscriber.ConnectionId, request.EventName);
        }

        private void LogUserUnsubscribed(SubscriptionContextSubscriber subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }

            logger.LogInformation("Client '{userId}@{connectionId}' unsubscribed from all events.", subscriber.User?.GetUserId(), subscriber.ConnectionId);
        }

        private void LogUserSubscribed(SubscriptionContextSubscriber subscriber, NotificationEventSubscriptionRequestBase request)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }

            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            logger.LogInformation("Client `{userId}@{connectionId}` subscribed to '{eventName}' event.", subscriber.User?.GetUserId(), subscriber.ConnectionId, request.EventName);
        }

        /// <summary>
        /// Requires a non-null principal; the identity is created from user.Identity whether or not
        /// it is authenticated.
        /// </summary>
        private static UserIdentity GetUserIdentity(PortosPrincipal user)
        {
            return UserIdentity.Create(user.Identity);
        }

        /// <summary>
        /// Only records that disposal happened; the service releases no transport or subscription
        /// resources.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
