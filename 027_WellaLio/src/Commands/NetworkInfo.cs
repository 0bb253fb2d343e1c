/*
 * Tracks whether the machine has a usable network and passes changes on to subscribers.
 * Availability is computed from the interface list the first time it is read, then overwritten
 * whenever the platform raises an availability or address change. Subscribe and Unsubscribe share
 * one lock. They attach the two platform handlers when the first subscriber arrives and detach
 * them when the last one leaves, so platform events are only listened to while someone is
 * subscribed.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Commands;

   internal static class EventDispatcher
   {
       private static readonly object updateLock = new object();
       private static EntryChangedHandler? changed;
       private static NetworkAvailabilityChangedEventHandler? networkChanged;
       private static NetworkAddressChangedEventHandler? networkAddressChanged;

       public static AvailabilityState Availability
       {
           get
           {
               // The value is computed only on the first read. After that, reads return the value
               // last set by a network event, or the initial computation if no event has fired.
               if (availability == null) { availability = GetAvailability(); }
               return availability.Value;
           }
       }
       private static AvailabilityState? availability;

       public static void Subscribe(EntryChangedHandler value)
       {
           lock (updateLock)
           {
               if (changed == null)
               {
                   // The handlers are kept in fields so that Unsubscribe removes the same delegate
                   // instances that were added.
                   networkChanged = NetworkChanged;
                   networkAddressChanged = NetworkAddressChanged;
                   NetworkChange.NetworkAvailabilityChanged += networkChanged;
                   NetworkChange.NetworkAddressChanged += networkAddressChanged;
               }
               changed += value;
           }
       }

       public static void Unsubscribe(EntryChangedHandler value)
       {
           lock (updateLock)
           {
               changed -= value;
               // Removing the last handler leaves the delegate null, which is the signal to stop
               // listening to the platform.
               if (changed == null)
               {
                   NetworkChange.NetworkAvailabilityChanged -= networkChanged;
                   NetworkChange.NetworkAddressChanged -= networkAddressChanged;
               }
           }
       }

       private static AvailabilityState GetAvailability()
       {
           if (NetworkInterface.GetIsNetworkAvailable())
           {
               var allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
               // If one Ethernet adapter is Up, the result is Available even when others are Down.
               // If every interface is Down, it is Unavailable. If only loopback or tunnel
               // interfaces are Up, or interfaces are in states other than Up and Down, it is
               // Undefined.
               if (allNetworkInterfaces.Any(IsOperational))
               {
                   return AvailabilityState.Available;
               }
               else if (allNetworkInterfaces.All(IsDown))
               {
                   return AvailabilityState.Unavailable;
               }
               else
               {
                   return AvailabilityState.Undefined;
               }
           }
           else
           {
               return AvailabilityState.Unavailable;
           }
       }

       /// <summary>
       /// Loopback, tunnel and unknown-type interfaces do not count as operational, even when they
       /// are Up.
       /// </summary>
       private static bool IsOperational(NetworkInterface networkInterface)
       {
           return networkInterface.OperationalStatus == OperationalStatus.Up
               && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Tunnel
               && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback
               && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Unknown;
       }

       private static bool IsDown(NetworkInterface networkInterface)
       {
           return networkInterface.OperationalStatus == OperationalStatus.Down;
       }

       private static void NetworkAddressChanged(object? sender, EventArgs args)
       {
           SetAvailability(sender, GetAvailability());
       }

       private static void NetworkChanged(object? sender, NetworkAvailabilityEventArgs args)
       {
           var availability = GetAvailability();
           SetAvailability(sender, availability);
       }

       /// <summary>
       /// The cache is updated before subscribers are invoked, so a handler that reads Availability
       /// sees the new state.
       /// </summary>
       private static void SetAvailability(object? sender, AvailabilityState availability)
       {
           EventDispatcher.availability = availability;
           changed?.Invoke(sender, new AvailabilityChangedArgs(availability));
       }
   }

   /// <summary>
   /// Carries the newly computed state to the handlers registered through Subscribe.
   /// </summary>
   internal class AvailabilityChangedArgs : EventArgs
   {
       private readonly AvailabilityState availability;

       public AvailabilityChangedArgs(AvailabilityState availability)
       {
           this.availability = availability;
       }

       public AvailabilityState Availability => availability;
   }
