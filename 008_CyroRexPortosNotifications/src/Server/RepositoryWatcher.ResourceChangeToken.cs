#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Primitives;

namespace CyroRex.Portos.Notifications.Server
{
    /// <summary>
    /// A token never resets: once HasChanged is true it stays true, and callbacks fire on every
    /// later matching change because ActiveChangeCallbacks is always true.
    /// </summary>
    internal class ResourceChangeToken : IChangeToken
    {
        private readonly IList<RegistrationInfo> registrations;

        private class CallbackInfo
        {
            public CallbackInfo(Action<object> callback, object state)
            {
                this.Callback = callback ?? throw new ArgumentNullException(nameof(callback));
                this.State = state;
            }

            public Action<object> Callback { get; }
            public object State { get; }

            /// <summary>
            /// Invokes the callback with the given state.
            /// </summary>
            public void Invoke()
            {
                Callback.Invoke(State);
            }
        }

        private class RegistrationInfo
        {
            public RegistrationInfo(CallbackInfo callbackInfo, IDisposable registration)
            {
                this.CallbackInfo = callbackInfo ?? throw new ArgumentNullException(nameof(callbackInfo));
                this.Registration = registration ?? throw new ArgumentNullException(nameof(registration));
            }

            public CallbackInfo CallbackInfo { get; }
            public IDisposable Registration { get; }
        }

        public ResourceChangeToken(Func<ResourceChangeInfo, bool> filter)
        {
            this.Filter = filter ?? throw new ArgumentNullException(nameof(filter));
            this.registrations = new List<RegistrationInfo>();
        }

        public Func<ResourceChangeInfo, bool> Filter { get; }

        /// <inheritdoc />
        public bool HasChanged { get; private set; }

        /// <inheritdoc />
        public bool ActiveChangeCallbacks => true;

        /// <inheritdoc />
        public IDisposable RegisterChangeCallback(Action<object> callback, object state)
        {
            // Registering the same callback and state twice returns the existing disposable
            // instead of adding a duplicate, so one callback runs once per change.
            lock (this.registrations)
            {
                // obtain existing registration info or create a new one
                RegistrationInfo registrationInfo = this.FindRegistrationInfo(callback, state);

                // create new registration info
                if (registrationInfo == null)
                {
                    var callbackInfo = new CallbackInfo(callback, state);

                    // we also create a disposable object which can remove the registration info
                    var registration = new DisposableHandlerInvoker(() => this.RemoveRegistration(callbackInfo));

                    // create new registration info
                    registrationInfo = new RegistrationInfo(callbackInfo, registration);
                    this.registrations.Add(registrationInfo);
                }

                return registrationInfo.Registration;
            }
        }

        /// <summary>
        /// Finds registration info, or <c>null</c>.
        /// </summary>
        /// <param name="callback">The callback which was called, when a related resource
        /// was changed.</param>
        /// <param name="state">The state object which belongs to the callback.</param>
        /// <returns>Returns an instance of <see cref="RegistrationInfo"/> or <c>null</c>.</returns>
        private RegistrationInfo FindRegistrationInfo(Action<object> callback, object state)
        {
            lock (this.registrations)
            {
                // The state is compared with ==, which on object is reference equality, so equal
                // but distinct state objects count as separate registrations.
                return this.registrations.FirstOrDefault(i => ReferenceEquals(i.CallbackInfo.Callback, callback) && i.CallbackInfo.State == state);
            }
        }

        /// <summary>
        /// Removes a {@see CallbackInfo} object from the resource change token.
        /// </summary>
        /// <param name="callbackInfo">The object to remove.</param>
        private void RemoveRegistration(CallbackInfo callbackInfo)
        {
            lock (this.registrations)
            {
                RegistrationInfo registrationInfo = this.registrations.FirstOrDefault(i => ReferenceEquals(i.CallbackInfo, callbackInfo));
                
                if (registrationInfo != null)
                {
                    this.registrations.Remove(registrationInfo);
                }
            }
        }

        /// <summary>
        /// Called when a resource changes and Invokes all callbacks associated with this resource change.
        /// </summary>
        /// <param name="change">The resource changed.</param>
        internal void OnChange(ResourceChangeInfo change)
        {
            // no-op
            if (!this.Filter(change))
            {
                return;
            }

            this.HasChanged = true;

            // Callbacks run while the lock is held. A callback that disposes its registration on
            // another thread blocks until the loop ends. On the same thread the lock is
            // re-entrant, and Remove modifies the list while the loop walks a copy of it.
            lock (this.registrations)
            {
                // invoke callbacks
                foreach (RegistrationInfo registrationInfo in this.registrations.ToList())
                {
                    registrationInfo.CallbackInfo.Invoke();
                }
            }
        }
    }
}
