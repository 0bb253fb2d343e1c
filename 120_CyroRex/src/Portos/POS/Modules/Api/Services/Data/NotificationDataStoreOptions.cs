/*
 * Pairs a required resource name with its own in-memory caching settings, whose flags start false
 * and sizes zero until configured.
 */
namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class NotificationDataStoreOptions
{
    #region Constructors

    public NotificationDataStoreOptions(string resourceName)
    {
        // Null and empty names are rejected; whitespace-only names pass.
        if (string.IsNullOrEmpty(resourceName))
            throw new ArgumentException($"'{nameof(resourceName)}' cannot be null or empty", nameof(resourceName));

        ResourceName = resourceName;
        Caching = new DataStoreMemoryCachingOptions();
    }

    #endregion

    #region Properties

    public string ResourceName { get; }

    public DataStoreMemoryCachingOptions Caching { get; }

    #endregion
}
