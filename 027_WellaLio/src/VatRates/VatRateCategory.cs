using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using WellaLio;

namespace VatRates;

[TypeConverter(typeof(VatRateCategoryTypeConverter))]
internal readonly struct VatRateCategory : IEquatable<VatRateCategory>
{
    /// <summary>
    /// Declared before the predefined categories so that it is initialized first. Static fields
    /// initialize in text order, and GetOrCreate would otherwise find this set still null.
    /// </summary>
    private static readonly ISet<VatRateCategory> AllCategories = new HashSet<VatRateCategory>();

    internal static readonly StringComparer NameComparer = StringComparer.OrdinalIgnoreCase;

    private readonly int _index;
    private readonly string _name;
    private readonly decimal? _minRate;
    private readonly decimal? _maxRate;

    public string Name => _name;

    /// <summary>
    /// The predefined "Základná" VAT rate category for VAT rates of 15 % and more.
    /// </summary>
    public static readonly VatRateCategory Standard =
        GetOrCreate(index: 0, name: "Základná", minRate: 15.00m);

    /// <summary>
    /// The predefined "Znížená" VAT rate category for VAT rates of 5 % and more.
    /// </summary>
    public static readonly VatRateCategory Reduced =
        GetOrCreate(index: 1, name: "Znížená", minRate: 5.00m);

    /// <summary>
    /// The predefined "Nulová" VAT rate category for VAT rates up to 4.99 %.
    /// </summary>
    public static readonly VatRateCategory SuperReduced =
        GetOrCreate(index: 2, name: "Nulová", maxRate: 4.99m);

    /// <summary>
    /// The predefined "Oslobodené" VAT rate category for zero VAT rate.
    /// </summary>
    public static readonly VatRateCategory Zero =
        GetOrCreate(index: 3, name: "Oslobodené", minRate: 0.0m, maxRate: 0.0m);

    /// <summary>
    /// The predefined "Osobitná" VAT rate category for VAT rates of 12 % and more.
    /// </summary>
    public static readonly VatRateCategory Intermediate =
        GetOrCreate(index: 4, name: "Osobitná", minRate: 12.00m);

    /// <summary>
    /// Equality and hashing use only the name, case-insensitively. Two instances with the same name
    /// but different index or range compare equal.
    /// </summary>
    internal VatRateCategory(int index, string name, decimal? minRate = default, decimal? maxRate = default)
    {
        _index = index;
        _name = name;
        _minRate = minRate;
        _maxRate = maxRate;
    }

    /// <summary>
    /// Index of the VAT rate category.
    /// </summary>
    public int Index => _index;

    private decimal? MinRate => _minRate;
    private decimal? MaxRate => _maxRate;

    /// <summary>
    /// Lets a category be used directly where its index is expected.
    /// </summary>
    public static implicit operator int(VatRateCategory value)
    {
        return value.Index;
    }

    public static implicit operator string(VatRateCategory value)
    {
        return value.Name;
    }

    /// <summary>
    /// A null bound leaves that side open. For example, 20 is within Standard (min 15) and also
    /// within Reduced (min 5). Zero accepts only 0.0, and SuperReduced accepts everything up to
    /// 4.99, including negative values.
    /// </summary>
    internal bool IsWithinRange(decimal value)
    {
        if (MinRate != null && value < MinRate) return false;
        if (MaxRate != null && value > MaxRate) return false;
        return true;
    }

    /// <summary>
    /// Hashes the name with the same comparer that equality uses, so "ZÁKLADNÁ" and "Základná" land
    /// in the same bucket.
    /// </summary>
    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        hashCode.Add(Name, NameComparer);
        return hashCode.ToHashCode();
    }

    public override bool Equals(object? obj)
    {
        return obj is VatRateCategory vatRateCategory && Equals(vatRateCategory);
    }

    public bool Equals(VatRateCategory other)
    {
        return AreEqual(this, other);
    }

    public static bool AreEqual(VatRateCategory left, VatRateCategory right)
    {
        return NameComparer.Equals(left.Name, right.Name);
    }

    public static bool operator ==(VatRateCategory left, VatRateCategory right)
    {
        return AreEqual(left, right);
    }

    public static bool operator !=(VatRateCategory left, VatRateCategory right)
    {
        return !AreEqual(left, right);
    }

    public static VatRateCategory? FindByName([AllowNull] string name)
    {
        lock (AllCategories)
        {
            var cat = AllCategories.FirstOrDefault(v => NameComparer.Equals(v.Name, name));
            // When nothing matches, FirstOrDefault yields default, whose Name is null. Equality
            // compares names only, so a null name equals default and is mapped to null here.
            return cat == default ? null : cat;
        }
    }

    public static bool TryParseName([AllowNull] string name, [NotNullWhen(true)] out VatRateCategory category)
    {
        // Monitor locks are re-entrant, so the nested lock taken in FindByName does not deadlock.
        lock (AllCategories)
        {
            var cat = FindByName(name);
            if (cat != null)
            {
                category = cat.Value;
                return true;
            }
            else
            {
                category = default;
                return false;
            }
        }
    }

    /// <summary>
    /// A null, unknown or unregistered name throws FormatException instead of returning default.
    /// </summary>
    public static VatRateCategory Parse(string? value)
    {
        if (!TryParseName(value, out var category))
        {
            throw new FormatException("The VAT rate category name is not recognized or unknown.");
        }

        return category;
    }

    public override string ToString()
    {
        return Name;
    }

    /// <summary>
    /// Gets the registered VatRateCategory with the same index or name, or registers a new one.
    /// An exception is thrown if the index or name conflicts with another registered VatRateCategory.
    /// <para>Note: It's assumed that the name is unique. No exception is thrown if the name with different range is defined.</para>
    /// </summary>
    /// <exception cref="InvalidOperationException"/>
    private static VatRateCategory GetOrCreate(int index, string name, decimal? minRate = default, decimal? maxRate = default)
    {
        lock (AllCategories)
        {
            var vatRateCategory =
             new VatRateCategory(index, name, minRate, maxRate);

            // Because != compares names only, this throws only when the same index is registered
            // under a different name. A different range alone is not detected.
            var registeredCategory = AllCategories.FirstOrDefault(v => v.Index == index);
            if (registeredCategory != default)
            {
                if (registeredCategory != vatRateCategory)
                {
                    throw new InvalidOperationException("VAT rate category with the same index but different name and/or range has already been registered.");
                }

                return registeredCategory;
            }

            // An existing name with a different index or range compares equal here, so the
            // registered instance is returned and nothing is thrown.
            registeredCategory = AllCategories.FirstOrDefault(v => NameComparer.Equals(v.Name, name));
            if (registeredCategory != default)
            {
                if (registeredCategory != vatRateCategory)
                {
                    throw new InvalidOperationException("VAT rate category with the same name but different index and/or range has already been registered.");
                }

                return registeredCategory;
            }

            AllCategories.Add(vatRateCategory);
            return vatRateCategory;
        }
    }

    /// <summary>
    /// Returns a copy taken under the lock, so callers can enumerate it while other threads
    /// register categories. HashSet order is not guaranteed, so the list is not ordered by Index.
    /// </summary>
    public static IList<VatRateCategory> GetAll()
    {
        lock (AllCategories)
        {
            return AllCategories.ToList();
        }
    }
}
