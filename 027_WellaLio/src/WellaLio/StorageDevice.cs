using CommunityToolkit.Diagnostics;
using VatRates;

namespace WellaLio;

/// <summary>
/// Represents a physical storage garleLia device.
/// </summary>
public sealed class StorageDevice
{
    private readonly DeviceType _type;
    /// <summary>
    /// Vendor and product ids and names are optional and may be null.
    /// </summary>
    private readonly int? vendorId;
    private readonly int? _productId;
    private readonly string? vendorName;
    private readonly string? _productName;
    private readonly string _location;
    
    private readonly StorageModel _storageModel;
    
    /// <summary>
    /// Serial number and storage version stay null when the shorter public constructor is used.
    /// </summary>
    private readonly string? _serialNumber;
    private readonly string? _storageVersion;

    /// <summary>
    /// Initializes a new instance of the <see cref="StorageDevice"/> class.
    /// </summary>
    /// <param name="type">Device connection type including vendor and product id if available.</param>
    /// <param name="location">Device location.</param>
    /// <param name="storageModel">Storage model.</param>
    public StorageDevice(DeviceType type, int? vendorId, int? productId, string? vendorName, string? productName, string location, StorageModel storageModel) : this(type, vendorId, productId, vendorName, productName, location,storageModel, null, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="StorageDevice"/> class.
    /// </summary>
    /// <param name="type">Device connection type including vendor and product id if available.</param>
    /// <param name="location">Device location.</param>
    /// <param name="storageModel">Storage model.</param>
    /// <param name="serialNumber">Device serial number.</param>
    /// <param name="storageVersion">Storage version.</param>
    public StorageDevice(DeviceType type, int? vendorId, int? productId, string? vendorName, string? productName, string location, StorageModel storageModel, string? serialNumber, string? storageVersion)
    {
        // Only the storage model is checked. Location, type and the optional vendor and product
        // fields are stored as given.
        Guard.IsNotNull(storageModel);
        
        _type = type;
        this.vendorId = vendorId;
        _productId = productId;
        this.vendorName = vendorName;
        _productName = productName;
        _location = location;
        _storageModel = storageModel;
        _serialNumber = serialNumber;
        _storageVersion = storageVersion;
    }

    /// <summary>
    /// Builds a device from a scan result, such as a serial port entry from
    /// SerialPortDeviceLocator, copying type, vendor, product and location from it. Only aDevice is
    /// guarded, and storageModel is stored as passed. The storage version defaults to null when not
    /// supplied.
    /// </summary>
    internal StorageDevice(DeviceInfo aDevice, StorageModel storageModel, string? serialNumber, string? storageVersion = null)
    {
        Guard.IsNotNull(aDevice);
        _type = aDevice.Type;
        vendorName = aDevice.VendorName;
        vendorId = aDevice.VendorId;
        _productName = aDevice.ProductName;
        _productId = aDevice.ProductId;
        _location = aDevice.Location;
        _storageModel = storageModel;
        _serialNumber = serialNumber;
        _storageVersion = storageVersion;
    }

    /// <summary>
    /// Device connection type including vendor and product id if available.
    /// </summary>
    public DeviceType Type => _type;
    
    /// <summary>
    /// Device USB vendor id if device type is set to USB.
    /// </summary>
    public int? VendorId => vendorId;
    
    /// <summary>
    /// Device USB product id if device type is set to USB.
    /// </summary>
    public int? ProductId => _productId;

    /// <summary>
    /// Device USB vendor name if device type is set to USB.
    /// </summary>
    public string? VendorName => vendorName;

    /// <summary>
    /// Device USB product name if device type is set to USB.
    /// </summary>
    public string? ProductName => _productName;

    /// <summary>
    /// Device location (COM port name, file system path, etc.).
    /// </summary>
    public string Location
    {
        get => _location;
    }
    
    /// <summary>
    /// Storage model.
    /// </summary>
    public StorageModel StorageModel { get => _storageModel; }

    /// <summary>
    /// Storage serial number.
    /// </summary>
    public string? SerialNumber => _serialNumber;
    
    /// <summary>
    /// Storage version.
    /// </summary>
    public string? StorageVersion => _storageVersion;
}
