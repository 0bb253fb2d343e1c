/*
 * Base for notification requests carrying an event name, an optional payload and reference ID, a
 * creation time and an optional time to live that decides expiry. The shorter constructors stamp
 * DateTime.UtcNow as creation time and leave time to live null, which never expires. IsValid and
 * IsExpired compare creation time plus time to live with a given or the current time.
 * RequireEventName lets subclasses pin the event name, and the generic subclass only adds a typed
 * view of Payload.
 */
using System;
using System.Threading;

namespace CyroRex.mPOS.Core.Interfaces
{
    public abstract class NotificationRequestBase
    {
        public NotificationRequestBase(string eventName)
            : this(eventName, DateTime.UtcNow)
        {
        }

        public NotificationRequestBase(string eventName, object payload)
            : this(eventName, DateTime.UtcNow, null, null, payload)
        {
        }

        /// <summary>
        /// Event name must be non-empty; a negative time to live other than the infinite one throws.
        /// Zero is allowed and expires at once.
        /// </summary>
        public NotificationRequestBase(string eventName, DateTime createdAt, TimeSpan? timeToLive = null, string referenceId = null, object payload = null)
        {
            if (eventName == null)
            {
                throw new ArgumentNullException(nameof(eventName));
            }

            if (eventName.Length == 0)
            {
                throw new ArgumentException("Value can not be empty.", nameof(eventName));
            }

            if (timeToLive.HasValue)
            {
                // Any negative span is rejected except Timeout.InfiniteTimeSpan, which is exactly
                // -1 ms and means no expiry; for example -5 s throws while -1 ms passes.
                if (timeToLive.Value.TotalMilliseconds < 0 && timeToLive.Value != Timeout.InfiniteTimeSpan)
                {
                    throw new ArgumentOutOfRangeException(nameof(timeToLive));
                }
            }

            this.EventName = eventName;
            this.CreatedAt = createdAt;
            this.TimeToLive = timeToLive;
            this.ReferenceId = referenceId;
            this.Payload = payload;
        }

        /// <summary>
        /// Meant for subclass constructors; it runs after the base constructor has set EventName,
        /// so it compares the stored name ordinally and case-sensitively.
        /// </summary>
        protected internal void RequireEventName(string requiredEventName)
        {
            if (!string.Equals(this.EventName, requiredEventName, StringComparison.Ordinal))
            {
                throw new ArgumentException("Invalid event name. Expecting '" + requiredEventName + "'.");
            }
        }

        /// <summary>
        /// Gets event name.
        /// </summary>
        public string EventName { get; }

        /// <summary>
        /// Gets payload.
        /// </summary>
        public object Payload { get; }

        /// <summary>
        /// Gets reference ID.
        /// </summary>
        public string ReferenceId { get; }

        /// <summary>
        /// Gets creation time.
        /// </summary>
        public DateTime CreatedAt { get; }

        /// <summary>
        /// Gets time to live.
        /// </summary>
        public TimeSpan? TimeToLive { get; }

        public bool IsValid()
        {
            return !this.IsExpired();
        }

        public bool IsValid(DateTime utcNow)
        {
            return !this.IsExpired(utcNow);
        }

        public bool IsExpired()
        {
            return this.IsExpired(DateTime.UtcNow);
        }

        public bool IsExpired(DateTime now)
        {
            if (this.TimeToLive.HasValue)
            {
                var timeToLive = this.TimeToLive.Value;

                if (timeToLive != Timeout.InfiniteTimeSpan)
                {
                    // Example: created at 10:00:00 UTC with a 30 s time to live gives a 10:00:30
                    // deadline; the request counts as expired only when now is strictly later, so
                    // at exactly 10:00:30 it is still valid.
                    var deadline = this.CreatedAt.Add(timeToLive);
                    // Both sides go through ToUniversalTime, so a local time compares correctly
                    // with a UTC one; a Utc kind value is unchanged and an Unspecified one is
                    // treated as local.
                    return deadline.ToUniversalTime() < now.ToUniversalTime();
                }
            }

            // A null or infinite time to live never expires.
            return false;
        }
    }

    public abstract class NotificationRequestBase<TPayload> : NotificationRequestBase
        where TPayload : class
    {
        public NotificationRequestBase(string eventName)
            : base(eventName)
        {
        }

        public NotificationRequestBase(string eventName, TPayload payload)
            : base(eventName, payload)
        {
        }

        public NotificationRequestBase(string eventName, DateTime createdAt, TimeSpan? timeToLive = null, string referenceId = null, object payload = null)
            : base(eventName, createdAt, timeToLive, referenceId, payload)
        {
        }

        /// <summary>
        /// Hides the untyped Payload with a cast; the five-argument constructor takes any object,
        /// so a payload of another type makes this getter throw InvalidCastException, while null
        /// stays null.
        /// </summary>
        public new TPayload Payload => (TPayload)base.Payload;
    }
}
