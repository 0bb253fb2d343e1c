/*
 * Keeps an ordered list of converters and returns, for each notification, the first one whose
 * CanConvert accepts it. The shared Default instance is preloaded with the resource-changed and
 * license-activated converters.
 */
namespace CyroRex.Portos.Notifications.Client;

public class NotificationConverterProvider : INotificationConverterProvider
{
    private readonly ICollection<INotificationConverter> converters;

    public static NotificationConverterProvider Default { get; } = CreateDefault();

    public NotificationConverterProvider()
        : this(Array.Empty<INotificationConverter>())
    {

    }

    public NotificationConverterProvider(ICollection<INotificationConverter> converters)
    {
        // ToList copies the supplied collection, so later changes to the caller's collection do
        // not affect this provider.
        this.converters = converters?.ToList() ?? throw new ArgumentNullException(nameof(converters));
    }

    public void Add(INotificationConverter converter)
    {
        lock (this.converters)
        {
            // A converter that is already present by default equality is ignored, so adding it
            // twice keeps a single entry.
            if (!this.converters.Contains(converter))
            {
                this.converters.Add(converter);
            }
        }
    }

    public bool Remove(INotificationConverter converter)
    {
        if (converter is null)
        {
            throw new ArgumentNullException(nameof(converter));
        }

        lock (this.converters)
        {
            return this.converters.Remove(converter);
        }
    }

    public INotificationConverter? Find(Notification notification)
    {
        lock (this.converters)
        {
            // When several converters accept a notification, the one added earlier wins.
            return this.converters.FirstOrDefault(i => i.CanConvert(notification));
        }
    }

    private static NotificationConverterProvider CreateDefault()
    {
        var provider = new NotificationConverterProvider();
        provider.Add(ResourceChangedNotificationConverter.Instance);
        provider.Add(LicenseActivatedNotificationConverter.Instance);
        return provider;
    }
}
