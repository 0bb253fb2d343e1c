/*
 * Narrows a sequence of IdentityRecord values by the criteria inherited from
 * RecordFilter<IdentityRecord> and, when it is set, by the organization unit's cash register code.
 * Filter first runs the base filtering and then adds a Where clause, so both sets of criteria
 * apply. Equality and hashing combine the base state with the code.
 */
using System.Diagnostics.CodeAnalysis;

namespace WellaLio;

public sealed class IdentityRecordFilter :
    RecordFilter<IdentityRecord>,
    IEquatable<IdentityRecordFilter>,
    IDeepCloneable<IdentityRecordFilter>
{
    public ORPCode? CashRegisterCode
    {
        get => cashRegisterCode;
        set => cashRegisterCode = value;
    }
    private ORPCode? cashRegisterCode;

    public override int GetHashCode()
        => HashCode.Combine(
            base.GetHashCode(),
            cashRegisterCode);

    public override bool Equals([NotNullWhen(true)] object? obj)
        => Equals(obj as IdentityRecordFilter);

    public bool Equals([NotNullWhen(true)] IdentityRecordFilter? other)
        => Equals(this, other);

    public static bool Equals([NotNullWhen(true)] IdentityRecordFilter? first, [NotNullWhen(true)] IdentityRecordFilter? second)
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
            RecordFilter.Equals(first, second) &&
            ORPCode.Equals(first.cashRegisterCode, second.cashRegisterCode);
    }

    public override IEnumerable<IdentityRecord> Filter([NotNull] IEnumerable<IdentityRecord> records)
    {
        if (records == null)
        {
            throw new ArgumentNullException(nameof(records));
        }
        records = base.Filter(records);
        // Copying the field into a local makes the deferred Where compare against the code as it
        // is now, not as it is when the result is later enumerated.
        var targetCashRegisterCode = cashRegisterCode;
        if (targetCashRegisterCode != null)
        {
            records = records
                .Where(s => ORPCode.Equals(s.Identity.OrganizationUnit.CashRegisterCode, targetCashRegisterCode));
        }
        return records;
    }

    /// <summary>
    /// Builds a new filter that carries Date and the cash register code, each through its own
    /// DeepClone.
    /// </summary>
    public IdentityRecordFilter DeepClone()
        => new IdentityRecordFilter
        {
            Date = Date?.DeepClone(),
            cashRegisterCode = cashRegisterCode?.DeepClone()
        };

    object IDeepCloneable.DeepClone()
        => DeepClone();
}
