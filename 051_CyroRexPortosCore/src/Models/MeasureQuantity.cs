/*
 * Holds a decimal amount paired with a unit and gives it value equality over both fields. Both
 * Equals overloads and the == and != operators route through the static Equals, so every form of
 * comparison applies the same null and reference rules.
 */
using System;
using CyroRex.Data;
using CyroRex.Portos.Core.Validators;
using CyroRex.Validation;

namespace CyroRex.Portos.Core.Models;

public sealed class MeasureQuantity : DomainObject, IDeepCloneable<MeasureQuantity>, IMeasureQuantity
{
    /// <summary>
    /// One validator instance is shared by every quantity and handed to the base class by the
    /// constructor.
    /// </summary>
    private static readonly MeasureQuantityValidator validator = new MeasureQuantityValidator();

    public MeasureQuantity()
    : base(validator)
    {
    }

    public decimal Amount { get; set; }

    public MeasureUnit Unit { get; set; }

    public MeasureQuantity DeepClone()
    {
        // Unit is assigned as-is, not cloned in turn.
        return new MeasureQuantity
        {
            Amount = Amount,
            Unit = Unit,
        };
    }


    /// <summary>
    /// Hashes the same two fields the static Equals compares, so quantities that compare equal hash
    /// alike.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Amount, Unit);

    public override bool Equals(object obj) => obj is MeasureQuantity item && Equals(item);

    public bool Equals(MeasureQuantity other) => Equals(this, other);

    public static bool Equals(MeasureQuantity first, MeasureQuantity second)
    {
        if (ReferenceEquals(first, second))
        {
            return true;
        }

        if (first is null || second is null)
        {
            return false;
        }

        // Decimal equality is numeric, so amounts 2.0 and 2.00 with the same unit compare equal.
        return first.Amount == second.Amount && first.Unit == second.Unit;
    }

    public static bool operator ==(MeasureQuantity first, MeasureQuantity second) => MeasureQuantity.Equals(first, second);

    public static bool operator !=(MeasureQuantity first, MeasureQuantity second) => !MeasureQuantity.Equals(first, second);

    object IDeepCloneable.DeepClone()
    {
        return DeepClone();
    }
}
