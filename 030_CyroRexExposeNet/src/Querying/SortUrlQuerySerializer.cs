/*
 * Converts Sort values to and from URL query text. Minimal style writes 'Name' or '-Name', and
 * full style writes 'Name:asc' or 'Name:desc'. TryDeserialize handles an enum type known only at
 * runtime. It strips whichever direction marker the format allows, parses the rest as an enum
 * name, and builds the matching Sort by reflection.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;
using static CyroRex.Expose.Net.Querying.SortUrlQuerySerializer.SortDirectionFormat;

namespace CyroRex.Expose.Net.Querying;


/// <summary>Provides a sort URL parser and serializer for <see cref="Sort"/>.</summary>
public class SortUrlQuerySerializer
{

    private const string DescOrderPrefix = "-";
    private const string DescOrderPostfix = ":desc";
    private const string AscOrderPostfix = ":asc";


    public SortUrlQuerySerializer()
    {
        // Applied when parsing a bare property name that carries no direction marker.
        DefaultSortDirection = SortDirection.Ascending;
    }


    protected SortDirection DefaultSortDirection { get; }


    /// <summary>Serializes a <see cref="Sort"/> to URL query format. Is not suitable for OData $orderby.</summary>
    /// <returns>A serialized sort if there is a sort, otherwise null.</returns>
    public string? Serialize<TSortProperty>(Sort<TSortProperty>? sort, SortDirectionFormat format = SortDirectionFormat.Minimal)
        where TSortProperty : Enum
    {
        // A missing sort yields null, not an empty string.
        if (sort is null)
            return null;

        return Serialize(sort.Value, format);
    }

    /// <summary>Serializes a <see cref="Sort"/> to URL query format. Is not suitable for OData $orderby.</summary>
    public string Serialize<TSortProperty>(Net.Querying.Sort<TSortProperty> sort, SortDirectionFormat format = SortDirectionFormat.Minimal)
        where TSortProperty : Enum
    {
        // For Name descending this gives '-Name' under Minimal and 'Name:desc' under Full. The
        // Prefer variants write exactly like their base, and any unregistered direction throws.
        switch (format)
        {
            case SortDirectionFormat.Minimal or SortDirectionFormat.PreferMinimal:
            {
                if (sort.Direction == SortDirection.Ascending)
                    return $"{sort.Property}";

                else if (sort.Direction == SortDirection.Descending)
                    return $"{DescOrderPrefix}{sort.Property}";

                else
                    throw new NotSupportedException($"Sort direction '{sort.Direction}' is not supported.");
            }

            case SortDirectionFormat.Full or SortDirectionFormat.PreferFull:
            {
                if (sort.Direction == SortDirection.Ascending)
                    return $"{sort.Property}{AscOrderPostfix}";

                else if (sort.Direction == SortDirection.Descending)
                    return $"{sort.Property}{DescOrderPostfix}";

                else
                    throw new NotSupportedException($"Sort direction '{sort.Direction}' is not supported.");
            }

            // Reached for enum values outside the four declared members, such as a cast integer.
            default:
                throw new NotSupportedException($"The format '{format}' is not supported.");
        }
    }

    /// <summary>
    /// Returns false when the remainder is empty or is not a member name. It throws
    /// ArgumentException for a non-enum type, and FormatException when Full finds no ':asc' or
    /// ':desc' suffix.
    /// </summary>
    public bool TryDeserialize(Type sortPropertyType, string value, SortDirectionFormat? format, [NotNullWhen(true)] out object? sort)
    {
        Guard.IsNotNull(sortPropertyType);

        if (sortPropertyType.IsEnum is false)
            throw new ArgumentException("The type must be an enum.", nameof(sortPropertyType));


        SortDirection sortDirection;
        string? propertyToParse;

        // Checks run in order: the '-' prefix, then ':asc', then ':desc', then a bare name. Null
        // and the Prefer formats try all four, Minimal skips the suffixes, and Full skips the
        // prefix and the bare case. For example, Minimal with 'Name:desc' falls to the bare case
        // and then fails to parse.
        if (format is null or Minimal or PreferMinimal or PreferFull && value.RemovePrefix(DescOrderPrefix, StringComparison.OrdinalIgnoreCase, out propertyToParse))
        {
            sortDirection = SortDirection.Descending;
        }
        else if (format is null or PreferMinimal or Full or PreferFull && value.RemovePostfix(AscOrderPostfix, StringComparison.OrdinalIgnoreCase, out propertyToParse))
        {
            sortDirection = SortDirection.Ascending;
        }
        else if (format is null or PreferMinimal or Full or PreferFull && value.RemovePostfix(DescOrderPostfix, StringComparison.OrdinalIgnoreCase, out propertyToParse))
        {
            sortDirection = SortDirection.Descending;
        }
        else if (format is null or Minimal or PreferMinimal or PreferFull)
        {
            propertyToParse = value;
            sortDirection = DefaultSortDirection;
        }
        else
        {
            throw new FormatException();
        }


        // A lone '-' leaves an empty remainder and returns false. Enum.TryParse also accepts
        // numeric text and comma-separated names.
        if (string.IsNullOrWhiteSpace(propertyToParse) is false && TryParseProperty(sortPropertyType, propertyToParse!, out var sortProperty))
        {
            // Since the enum type is known only at runtime, the closed Sort<T> is built by
            // reflection and its two-argument constructor receives the boxed enum value.
            Type genericSortType = typeof(Net.Querying.Sort<>).MakeGenericType(sortPropertyType);

            sort = Activator.CreateInstance(genericSortType, sortProperty, sortDirection)!;
            return true;
        }

        sort = null;
        return false;
    }


    private static bool TryParseProperty<TSortProperty>(string value, out TSortProperty property) where TSortProperty : Enum
    {
        if (Enum.TryParse(typeof(TSortProperty), value, ignoreCase: true, out object? sortOut))
        {
            property = (TSortProperty)sortOut;
            return true;
        }

        property = default!;
        return false;
    }

    private static bool TryParseProperty(Type enumType, string value, [NotNullWhen(true)] out object? property) =>
        Enum.TryParse(enumType, value, ignoreCase: true, out property);


    /// <summary>
    /// Minimal is the zero value and Serialize's default. The Prefer variants read every form.
    /// </summary>
    public enum SortDirectionFormat
    {
        Minimal = 0,
        PreferMinimal,
        Full,
        PreferFull
    }
}
