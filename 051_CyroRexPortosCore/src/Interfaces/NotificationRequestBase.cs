using System;

namespace CyroRex.Portos.Core.Interfaces
{
    /// <summary>
    /// Entities implementing this interface should stay referentially transparent e.g., should not hold any properties with side effects (getter is not idempotent).
    /// </summary>
    public abstract class NotificationRequestBase<TPayload> : NotificationRequestBase where TPayload : class
    {
        public NotificationRequestBase(string eventName) : base(eventName) { }
        public NotificationRequestBase(string eventName, TPayload payload) : base(eventName, payload) { }
        /// <summary>
        /// The payload here is untyped, so nothing stops a value that is not a TPayload.
        /// </summary>
        public NotificationRequestBase(string eventName, DateTime createdAt, TimeSpan? timeToLive = default, string referenceId = null, object payload = null) : base(eventName, createdAt, timeToLive, referenceId, payload) { }

        /// <summary>
        /// A non-null payload of another type throws InvalidCastException on read; null stays null.
        /// </summary>
        public new TPayload Payload => (TPayload)base.Payload;
    }
}
