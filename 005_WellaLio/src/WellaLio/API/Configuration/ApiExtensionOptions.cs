using System;

namespace WellaLio.API.Configuration;

/// <summary>
/// Base of an API extension's options (Shopify, Expose): whether the extension is on, and the
/// copying, comparing and cloning that the settings round trip rests on. Derived options add their
/// own values in each override.
/// </summary>
public abstract class ApiExtensionOptions : IEquatable<ApiExtensionOptions>, IDeepCloneable<ApiExtensionOptions>
{
    public virtual bool IsEnabled { get; set; }

    /// <summary>
    /// Copies these options' values into <paramref name="options"/>.
    /// </summary>
    public virtual void Populate(ApiExtensionOptions options)
    {
        if (options == null)
            throw new ArgumentNullException(nameof(options));

        options.IsEnabled = IsEnabled;
    }

    /// <summary>
    /// Copies the values of <paramref name="options"/> into these options.
    /// </summary>
    public virtual void CopyFrom(ApiExtensionOptions options)
    {
        if (options == null)
            throw new ArgumentNullException(nameof(options));

        IsEnabled = options.IsEnabled;
    }

    public virtual bool Equals(ApiExtensionOptions? other) =>
        other is not null && other.GetType() == GetType() && other.IsEnabled == IsEnabled;

    public override bool Equals(object? obj) => Equals(obj as ApiExtensionOptions);

    public static bool Equals(ApiExtensionOptions? left, ApiExtensionOptions? right) =>
        ReferenceEquals(left, right) || (left is not null && left.Equals(right));

    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        hashCode.Add(GetType());
        hashCode.Add(IsEnabled);
        BuildHashCode(hashCode);
        return hashCode.ToHashCode();
    }

    protected virtual void BuildHashCode(HashCode hashCode)
    {
    }

    public abstract ApiExtensionOptions DeepClone();

    object IDeepCloneable.DeepClone() => DeepClone();
}
