using WellaLio;

namespace App.Device;

/// <summary>
/// Matches a found device by its type, USB vendor id and product id; a part the filter leaves null matches any value.
/// </summary>
internal sealed class ChduVersionFilter
{
    public ChduVersionFilter(DeviceType? deviceType, int? vendorId, int? productId)
    {
        DeviceType = deviceType;
        VendorId = vendorId;
        ProductId = productId;
    }

    public DeviceType? DeviceType { get; }

    public int? VendorId { get; }

    public int? ProductId { get; }

    public bool Is(DeviceType? deviceType, int? vendorId, int? productId) =>
        (DeviceType is null || DeviceType == deviceType)
        && (VendorId is null || VendorId == vendorId)
        && (ProductId is null || ProductId == productId);
}
