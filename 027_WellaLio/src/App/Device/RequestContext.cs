using System;
using WellaLio;
using WellaLio.Core.Data;

namespace App.Device;

/// <summary>
/// The storage device a licence verification is about: its product, capacity and the DIC stored
/// in it.
/// </summary>
internal sealed class RequestContext
{
    private readonly StorageProductInfo product;

    public RequestContext(StorageInfo storageInfo, DistinguishedNameParts? dic)
    {
        if (storageInfo == null)
        {
            throw new ArgumentNullException(nameof(storageInfo));
        }

        product = storageInfo.Product;
        Capacity = storageInfo.Capacity;
        Dic = dic;
    }

    public string VendorName => product.VendorName;

    public string Name => product.Name;

    public string Version => product.Version;

    public string SerialNumber => product.SerialNumber;

    public StorageCapacity? Capacity { get; }

    public DistinguishedNameParts? Dic { get; }

    public StorageProductInfo GetProduct() => product;
}
