/*
 * Bundles storage product details, capacity and a read-only flag. Product and capacity are
 * required and null throws.
 */
using System;

namespace WellaLio;

public sealed class StorageInfo
{
    private readonly StorageProductInfo _product;
    private readonly StorageCapacity _capacity;
    private readonly Boolean _readOnly;

    public StorageInfo(StorageProductInfo product, StorageCapacity capacity, Boolean isReadOnly)
    {
        _product = product ?? throw new ArgumentNullException(nameof(product));
        _capacity = capacity ?? throw new ArgumentNullException(nameof(capacity));
        _readOnly = isReadOnly;
    }

    public StorageProductInfo Product
    {
        get { return _product; }
    }

    public StorageCapacity Capacity
    {
        get { return _capacity; }
    }

    public Boolean IsReadOnly
    {
        get { return _readOnly; }
    }

}
