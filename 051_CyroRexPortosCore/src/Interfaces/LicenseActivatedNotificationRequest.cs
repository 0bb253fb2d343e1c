using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Interfaces
{
    /// <summary>
    /// Notifies the clients that a licence was activated; the payload is the licence. The event name is the one
    /// the notifications client subscribes to.
    /// </summary>
    public sealed class LicenseActivatedNotificationRequest : NotificationRequestBase<ProductLicense>
    {
        public LicenseActivatedNotificationRequest(ProductLicense license)
            : base("portos.licence.activated", license)
        {
        }
    }
}
