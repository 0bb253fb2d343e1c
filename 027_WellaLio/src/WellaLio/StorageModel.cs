/*
 * An enum-like class with a fixed set of storage models, each a registered Int32 value plus a
 * name. Each static property is built by Register, which creates the instance and adds it to a
 * shared set. Lookups by value or by exact name search that set, and equality uses both value and
 * name. Normalize maps each image model to its regular counterpart. A TypeConverter builds
 * instances from strings and convertible numbers by reusing the same lookups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using CommunityToolkit.Diagnostics;

namespace WellaLio;

[DebuggerDisplay("{Name} ({Value})")]
[TypeConverter(typeof(StorageModelTypeConverter))]
public sealed class StorageModel : IEquatable<StorageModel>
{
    /// <summary>
    /// Static initializers run in textual order, so this set must stay declared above the
    /// properties that call Register, or Register would add to a null set.
    /// </summary>
    private static readonly ISet<StorageModel> _values
        = new HashSet<StorageModel>();

    /// <summary>
    /// Lookups return the first match, so each new model needs a value and a name unique among
    /// these registrations.
    /// </summary>
    public static StorageModel SwissBitImage { get; }
        = Register(-4, "SwissbitImage");

    public static StorageModel ChduLiteImage { get; }
        = Register(-3, "ChduImageLITE");

    public static StorageModel ChduSkImage { get; }
        = Register(-2, "ChduImageSK");

    public static StorageModel InMemory { get; }
        = Register(-1, "IN-MEMORY");

    public static StorageModel ChduSk { get; }
        = Register(0, "CHDU-SK");

    public static StorageModel ChduLite { get; }
        = Register(1, "CHDU-LITE");

    public static StorageModel SwissBit { get; }
        = Register(2, "Swissbit");

    public Int32 Value { get; }

    public String Name { get; }

    /// <summary>
    /// The constructor is private, so every instance comes from Register and sits in _values.
    /// </summary>
    private StorageModel(Int32 value, String name)
    {
        Validate(value, name);

        Value = value;
        Name = name;
    }

    private static Boolean ValidateName([NotNullWhen(true)] String? name)
    {
        // One or more words, each one uppercase letter, then an optional uppercase/hyphen run ending
        // in uppercase, then an optional lowercase run ending in lowercase. A hyphen never starts or
        // ends a run. "CHDU-SK", "Swissbit" and "SwissbitImage" match; "chdu-sk" does not.
        return name != null
               && Regex.IsMatch(name, @"^(?:[A-Z](?:[A-Z-]+[A-Z])?(?:[a-z](?:[a-z-]+[a-z])?)?)+$");
    }

    public override String ToString()
    {
        return Name;
    }

    /// <summary>
    /// Reference checks are enough here because only the registered instances exist. For example,
    /// ChduSkImage (-2) returns ChduSk (0), and InMemory comes back unchanged. A null argument
    /// fails the guard.
    /// </summary>
    internal static StorageModel Normalize(StorageModel storageModel)
    {
        Guard.IsNotNull(storageModel, nameof(storageModel));

        // Convert image storage models to their regular counterparts.

        if (ReferenceEquals(storageModel, ChduLiteImage))
        {
            return ChduLite;
        }

        if (ReferenceEquals(storageModel, ChduSkImage))
        {
            return ChduSk;
        }

        if (ReferenceEquals(storageModel, SwissBitImage))
        {
            return SwissBit;
        }

        // Return other storage models as is.

        return storageModel;
    }

    private static void Validate(Int32 value, String name)
    {
        if (!ValidateName(name))
        {
            throw new ArgumentException("The name is not valid.", nameof(name));
        }
    }

    /// <summary>
    /// The method returns a snapshot array so callers cannot change the registry. The order follows
    /// HashSet enumeration, which is not guaranteed to be registration order.
    /// </summary>
    public static IEnumerable<StorageModel> GetValues()
    {
        return _values.ToArray();
    }

    public static explicit operator StorageModel(String value)
    {
        return FromString(value);
    }

    public static explicit operator StorageModel(Int32 value)
    {
        return FromInt32(value);
    }

    /// <summary>
    /// A null nullable int maps to a null model instead of throwing.
    /// </summary>
    public static explicit operator StorageModel?(Int32? value)
    {
        return value is null ? null : FromInt32(value.Value);
    }

    /// <summary>
    /// Matching is ordinal and case-sensitive, so "CHDU-SK" returns ChduSk while "chdu-sk" throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static StorageModel FromString(String name)
    {
        if (!TryParse(name, out var storageModel))
        {
            throw new ArgumentOutOfRangeException(nameof(name));
        }

        return storageModel;
    }

    /// <summary>
    /// For example, 1 returns ChduLite, while 3 matches no registration and throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static StorageModel FromInt32(Int32 value)
    {
        var storageModel = _values
            .FirstOrDefault(s => s.Value == value);

        if (storageModel is null)
        {
            throw new ArgumentOutOfRangeException(nameof(value));
        }

        return storageModel;
    }

    /// <summary>
    /// A null or unknown name matches nothing, so the method returns false with a null out value.
    /// </summary>
    public static Boolean TryParse(String value, [NotNullWhen(true)] out StorageModel? storageModel)
    {
        storageModel = _values
            .FirstOrDefault(s => String.Equals(s.Name, value, StringComparison.Ordinal));

        return storageModel != null;
    }

    private static StorageModel Register(Int32 value, String name)
    {
        var storageModel = new StorageModel(value, name);
        _values.Add(storageModel);

        return storageModel;
    }

    /// <summary>
    /// The hash is FNV-style: it starts from the offset and multiplies by the prime before XOR-ing
    /// in Value and then Name, with unchecked letting the products wrap. It uses the same two
    /// members as Equals, so equal models hash alike. String hashes can differ between processes,
    /// so these values should not be persisted.
    /// </summary>
    public override Int32 GetHashCode()
    {
        unchecked
        {
            const Int32 offset = (Int32)2166136261;
            const Int32 prime = 16777619;

            Int32 hashCode = offset;
            {
                hashCode = (hashCode * prime) ^ Value.GetHashCode();
                hashCode = (hashCode * prime) ^ Name.GetHashCode();
            }
            return hashCode;
        }
    }

    public override Boolean Equals(Object? obj)
    {
        return Equals(obj as StorageModel);
    }

    public Boolean Equals(StorageModel? other)
    {
        return Equals(this, other);
    }

    /// <summary>
    /// Models are equal when they are the same reference, or when both are non-null with the same
    /// Value and an ordinal match on Name.
    /// </summary>
    public static Boolean Equals(StorageModel? first, StorageModel? second)
    {
        if (ReferenceEquals(first, second))
            return true;

        if (first is null | second is null)
            return false;

        return first.Value == second.Value
               && String.Equals(first.Name, second.Name, StringComparison.Ordinal);
    }

    public static Boolean operator ==(StorageModel? first, StorageModel? second)
    {
        return Equals(first, second);
    }

    public static Boolean operator !=(StorageModel? first, StorageModel? second)
    {
        return !Equals(first, second);
    }
}

/// <summary>
/// Lets TypeDescriptor-based code turn strings and numbers into StorageModel instances through the
/// lookups above.
/// </summary>
public sealed class StorageModelTypeConverter : TypeConverter
{
    public override Boolean CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
    {
        // The converter accepts any IConvertible source type, which includes numeric types.
        return sourceType == typeof(String)
               || typeof(IConvertible).IsAssignableFrom(sourceType);
    }

    public override Object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, Object? value)
    {
        if (value is null)
        {
            return null;
        }

        // Strings are always looked up by name, so a string "2" throws instead of returning
        // SwissBit.
        if (value is String name)
        {
            return StorageModel.FromString(name);
        }

        // Non-string convertibles are read as Int32 with the invariant culture. For example, a
        // long 2 returns SwissBit, and an unregistered number throws from FromInt32.
        if (value is IConvertible convertible)
        {
            return StorageModel.FromInt32(convertible.ToInt32(CultureInfo.InvariantCulture));
        }

        // Other source types go to the base TypeConverter, which throws NotSupportedException for
        // them.
        return base.ConvertFrom(context, culture, value);
    }
}
