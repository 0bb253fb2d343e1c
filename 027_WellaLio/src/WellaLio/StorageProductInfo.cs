/*
 * Holds four identifying strings of a storage product as an immutable value with ordinal,
 * case-sensitive equality. The constructor rejects null or empty values, so every instance has all
 * four set. Equals, the == and != operators and GetHashCode all compare the same four fields with
 * the ordinal comparer, which keeps hashes consistent with equality. An implicit conversion
 * reduces an instance to a ProductId made from its name and version.
 */
using System;
using Messages;
using WellaLio.Core.Data;

namespace WellaLio;

public sealed class StorageProductInfo : IEquatable<StorageProductInfo>
{
    private readonly string _vendorName;
    private readonly string _name;
    private readonly string _version;
    private readonly string _serialNumber;

    public StorageProductInfo(
        string vendorName,
        string name,
        string version,
        string serialNumber)
    {
        // Arguments are checked in order, so when several are empty the exception names the first
        // of them, starting with vendorName.
        if (string.IsNullOrEmpty(vendorName))
        {
            throw new ArgumentException(
                Strings.VendorNameIsNullOrEmpty_Exception,
                nameof(vendorName));
        }
        _vendorName = vendorName;

        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentException(
                Strings.NameIsNullOrEmpty_Exception,
                nameof(name));
        }
        _name = name;

        if (string.IsNullOrEmpty(version))
        {
            throw new ArgumentException(
                Strings.VersionIsNullOrEmpty_Exception,
                nameof(version));
        }
        _version = version;

        if (string.IsNullOrEmpty(serialNumber))
        {
            throw new ArgumentException(
                Strings.SerialNumberIsNullOrEmpty_Exception,
                nameof(serialNumber));
        }
        _serialNumber = serialNumber;
    }

    public string VendorName
    {
        get
        {
            return _vendorName;
        }
    }

    public string Name
    {
        get
        {
            return _name;
        }
    }

    public string Version
    {
        get
        {
            return _version;
        }
    }

    public string SerialNumber
    {
        get
        {
            return _serialNumber;
        }
    }

    public override bool Equals(object? obj)
    {
        // Any object that is not a StorageProductInfo becomes null here and so compares unequal.
        return Equals(obj as StorageProductInfo);
    }

    public bool Equals(StorageProductInfo? other)
    {
        return Equals(this, other);
    }

    public static bool Equals(StorageProductInfo? left, StorageProductInfo? right)
    {
        // The same reference, including both null, is equal; exactly one null is unequal.
        if (ReferenceEquals(left, right))
        {
            return true;
        }

        if (left is null || right is null)
        {
            return false;
        }

        return StringComparer.Ordinal.Equals(left.VendorName, right.VendorName)
            && StringComparer.Ordinal.Equals(left.Name, right.Name)
            && StringComparer.Ordinal.Equals(left.Version, right.Version)
            && StringComparer.Ordinal.Equals(left.SerialNumber, right.SerialNumber);
    }

    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        // Each field is hashed with the same ordinal comparer that Equals uses, so equal instances
        // always get equal hashes.
        hashCode.Add(VendorName, StringComparer.Ordinal);
        hashCode.Add(Name, StringComparer.Ordinal);
        hashCode.Add(Version, StringComparer.Ordinal);
        hashCode.Add(SerialNumber, StringComparer.Ordinal);
        return hashCode.ToHashCode();
    }

    public static bool operator ==(StorageProductInfo? left, StorageProductInfo? right)
    {
        return Equals(left, right);
    }

    public static bool operator !=(StorageProductInfo? left, StorageProductInfo? right)
    {
        return !Equals(left, right);
    }

    public static implicit operator ProductId?(StorageProductInfo? info)
    {
        if (info is null)
        {
            return null;
        }

        // Vendor name and serial number are dropped: two instances that differ only in serial
        // number are unequal here, yet give ProductIds built from the same name and version.
        return new ProductId(info.Name, info.Version);
    }
}
