/*
 * Change token that runs registered callbacks when a resource change passes its filter. Callers
 * register callback and state pairs, and each pair gets a handle built around a removal action.
 * OnChange applies the filter, latches HasChanged and invokes a snapshot of the callbacks. A
 * single list, guarded by its own monitor, holds all registrations. Because monitors are
 * reentrant, the nested lock in FindRegistrationInfo and removals made from inside callbacks can
 * run on the same thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Portos.Notifications;
using Microsoft.Extensions.Primitives;

namespace CyroRex.Portos.API.Services
{
    internal class ResourceChangeToken : IChangeToken
    {
        private readonly IList<RegistrationInfo> registrations;


        public ResourceChangeToken(Func<ResourceChangeInfo, bool> filter)
        {
            Filter = filter ?? throw new ArgumentNullException(nameof(filter));
            registrations = new List<RegistrationInfo>();
        }

        public Func<ResourceChangeInfo, bool> Filter { get; }
        /// <summary>
        /// HasChanged is only ever set to true, so once a change passes the filter the token stays
        /// changed for the rest of its life.
        /// </summary>
        public bool HasChanged { get; private set; }
        /// <summary>
        /// Reported as true so that consumers rely on callbacks instead of polling HasChanged.
        /// </summary>
        public bool ActiveChangeCallbacks => true;

        public IDisposable RegisterChangeCallback(Action<object> callback, object state)
        {
            lock (registrations)
            {
                // Registering the same delegate with the same state object twice returns the
                // existing handle instead of adding a second entry. Delegates compare by target
                // and method, and state compares by reference.
                var info = FindRegistrationInfo(callback, state);
                if (info == null)
                {
                    var callbackInfo = new CallbackInfo(callback, state);
                    // The removal lambda captures this exact CallbackInfo, so it removes only this
                    // entry, even if an equal callback and state pair is registered again later.
                    var registration = new DisposableHandlerInvoker(() => RemoveRegistration(callbackInfo));
                    info = new RegistrationInfo(callbackInfo, registration);
                    registrations.Add(info);
                }

                return info.Registration;
            }
        }

        private RegistrationInfo FindRegistrationInfo(Action<object> callback, object state)
        {
            lock (registrations)
            {
                return registrations.FirstOrDefault(i => i.CallbackInfo.Callback == callback && i.CallbackInfo.State == state);
            }
        }

        private void RemoveRegistration(CallbackInfo callbackInfo)
        {
            lock (registrations)
            {
                // Matches by CallbackInfo reference; an entry that is already gone is ignored.
                var info = registrations.FirstOrDefault(i => i.CallbackInfo == callbackInfo);
                if (info != null)
                {
                    registrations.Remove(info);
                }
            }
        }

        /// <summary>
        /// Callbacks run synchronously while the registration lock is held; a callback that
        /// disposes its own registration re-enters the lock on the same thread and modifies the
        /// list while the loop walks a copy of it.
        /// </summary>
        internal void OnChange(ResourceChangeInfo change)
        {
            // A rejected change leaves HasChanged and all callbacks untouched.
            if (!Filter(change))
                return;

            HasChanged = true;

            lock (registrations)
            {
                foreach (var info in registrations.ToList())
                {
                    info.CallbackInfo.Invoke();
                }
            }
        }

        private class CallbackInfo
        {
            public CallbackInfo(Action<object> callback, object state)
            {
                Callback = callback ?? throw new ArgumentNullException(nameof(callback));
                State = state;
            }

            public Action<object> Callback { get; }
            public object State { get; }

            public void Invoke()
            {
                Callback(State);
            }
        }

        private class RegistrationInfo
        {
            public RegistrationInfo(CallbackInfo callbackInfo, IDisposable registration)
            {
                CallbackInfo = callbackInfo ?? throw new ArgumentNullException(nameof(callbackInfo));
                Registration = registration ?? throw new ArgumentNullException(nameof(registration));
            }

            public CallbackInfo CallbackInfo { get; }
            public IDisposable Registration { get; }
        }
    }
}
