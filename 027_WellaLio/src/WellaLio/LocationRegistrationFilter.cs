using System.Diagnostics.CodeAnalysis;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace WellaLio;

/// <summary>
///     Represents a <see cref="LocationRegistration"/> filter.
/// </summary>
public sealed class LocationRegistrationFilter :
    IEquatable<LocationRegistrationFilter>,
    IDeepCloneable<LocationRegistrationFilter>
{
    /// <summary>
    /// The wrapped filter always has Type set to Location. It is never handed out directly, because
    /// ToRegistrationFilter returns a clone.
    /// </summary>
    private readonly RegistrationFilter filter;

    /// <summary>
    ///     Initializes a new instance of the <see cref="LocationRegistrationFilter"/> class.
    /// </summary>
    public LocationRegistrationFilter()
        : this(new RegistrationFilter())
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="LocationRegistrationFilter"/> class.
    /// </summary>
    /// <param name="filter">
    ///     A <see cref="LocationRegistrationFilter"/> value to copy from.
    /// </param>
    public LocationRegistrationFilter([NotNull] LocationRegistrationFilter filter)
    {
        if (filter == null)
        {
            throw new ArgumentNullException(nameof(filter));
        }
        // Deep copy, so changing one instance never affects the other.
        this.filter = filter.filter.DeepClone();
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="LocationRegistrationFilter"/> class.
    /// </summary>
    /// <param name="filter">
    ///     A <see cref="RegistrationFilter"/> value to copy from. The <see cref="RegistrationFilter.Type"/>
    ///     property must be <see langword="null"/> or equal to <see cref="RegistrationType.Location"/>.
    /// </param>
    public LocationRegistrationFilter([NotNull] RegistrationFilter filter)
    {
        if (filter == null)
        {
            throw new ArgumentNullException(nameof(filter));
        }
        // A null Type is accepted and is set to Location below; any other type is rejected.
        if (filter.Type.HasValue && filter.Type.Value != RegistrationType.Location)
        {
            throw new ArgumentException($"'{nameof(filter)}.{nameof(filter.Type)}' property must be {RegistrationType.Location}.", nameof(filter));
        }
        // Clone before setting Type, so the caller's filter is left unchanged.
        this.filter = filter.DeepClone();
        this.filter.Type = RegistrationType.Location;
    }

    /// <summary>
    ///     Gets or sets the identifier of a record to return.
    /// </summary>
    public Guid? Id
    {
        get => filter.Id;
        set => filter.Id = value;
    }

    /// <summary>
    ///     Gets or sets the external identifier of a record exchange to return.
    /// </summary>
    public Identifier? ExternalId
    {
        get => filter.ExternalId;
        set => filter.ExternalId = value;
    }

    /// <summary>
    ///     Gets or sets the range of dates within which the requested records must fall.
    /// </summary>
    public DateTimeOffsetRange? Date
    {
        get => filter.Date;
        set => filter.Date = value;
    }

    /// <summary>
    ///     Gets or sets the ORPCode of a cash register to return.
    /// </summary>
    public ORPCode? CashRegisterCode
    {
        get => filter.CashRegisterCode;
        set => filter.CashRegisterCode = value;
    }

    /// <summary>
    ///     Gets or sets the status of a record processing to return.
    /// </summary>
    public RegistrationRecordProcessStatus? ProcessStatus
    {
        get => filter.ProcessStatus;
        set => filter.ProcessStatus = value;
    }

    /// <summary>
    ///     Returns a <see cref="RegistrationFilter"/> value containing the same property values
    ///     plus the <see cref="RegistrationType.Location"/> value for the <see
    ///     cref="RegistrationFilter.Type"/> property.
    /// </summary>
    /// <returns>A <see cref="RegistrationFilter"/> value.</returns>
    public RegistrationFilter ToRegistrationFilter()
        => filter.DeepClone();

    /// <summary>
    /// Hash and equality delegate to the wrapped filter. Type is always Location, so only the other
    /// criteria can differ.
    /// </summary>
    public override int GetHashCode()
        => filter.GetHashCode();

    public override bool Equals([NotNullWhen(true)] object? obj)
        => Equals(obj as LocationRegistrationFilter);

    public bool Equals([NotNullWhen(true)] LocationRegistrationFilter? other)
        => Equals(this, other);

    public static bool Equals([NotNullWhen(true)] LocationRegistrationFilter? first, [NotNullWhen(true)] LocationRegistrationFilter? second)
    {
        if (ReferenceEquals(first, second))
        {
            return true;
        }
        if (first == null || second == null)
        {
            return false;
        }
        return
            first.filter.Equals(second.filter);
    }

    /// <summary>
    /// Matching is delegated, so registrations of another type never match.
    /// </summary>
    internal bool Matches([NotNull] RegistrationExchange registration)
        => filter.Matches(registration);

    /// <summary>
    /// The RegistrationFilter constructor clones again and re-checks Type, so the copy keeps the
    /// Location invariant.
    /// </summary>
    public LocationRegistrationFilter DeepClone()
        => new LocationRegistrationFilter(filter.DeepClone());

    object IDeepCloneable.DeepClone()
        => DeepClone();
}
