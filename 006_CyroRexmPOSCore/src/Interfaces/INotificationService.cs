/*
 * Contract for raising two kinds of notification request asynchronously: resource changes and
 * licence activations. NotificationEventNames groups the event-name string constants in nested
 * static classes.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces
{
    public interface INotificationService
    {
        Task RaiseAsync(ResourceChangedNotificationRequest request, CancellationToken cancellationToken);
        Task RaiseAsync(LicenceActivatedNotificationRequest request, CancellationToken cancellationToken);
    }

    /// <summary>
    /// The nesting follows the dotted constant values, so
    /// NotificationEventNames.Portos.Licence.Activated holds "portos.licence.activated" and
    /// Portos.Resources.Changed holds "portos.resources.changed".
    /// </summary>
    public static class NotificationEventNames
    {
        public static class Portos
        {
            public static class Licence
            {
                public const string Activated = "portos.licence.activated";
            }

            public static class Resources
            {
                public const string Changed = "portos.resources.changed";
            }
        }
    }
}
