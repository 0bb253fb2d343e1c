using CyroRex.Math;

namespace CyroRex.Libraries.Tests;

public class MoneyTests
{
    [Fact]
    public void Arithmetic_keeps_the_currency_and_refuses_to_mix_currencies()
    {
        // 10.50 + 2 − 0.50 = 12.
        var sum = Money.Euro(10.50m) + Money.Euro(2m) - Money.Euro(0.50m);

        Assert.Equal(12m, sum.Amount);
        Assert.True(sum.IsInCurrency(Currency.EUR));
        Assert.Throws<InvalidOperationException>(() => Money.Euro(1m) + new Money(1m, "CZK"));
        // Mixing currencies throws for arithmetic and for comparison, while Equals below just
        // returns false.
        Assert.Throws<InvalidOperationException>(() => Money.Euro(1m) > new Money(1m, "CZK"));
        Assert.False(Money.Euro(1m).Equals(new Money(1m, "CZK")));
    }

    [Fact]
    public void Quantity_and_division_scale_the_amount()
    {
        // 2.5 × 3 = 7.5. The quantity's unit does not enter the amount.
        Assert.Equal(7.5m, (Money.Euro(2.5m) * new Quantity(3m, "ks")).Amount);
        Assert.Equal(1.25m, (Money.Euro(2.5m) / 2m).Amount);
        Assert.Throws<DivideByZeroException>(() => Money.Euro(1m) / 0m);
    }

    [Fact]
    public void Vat_and_discount_convert_between_base_and_total()
    {
        // 100 × (1 + 20/100) = 120. ExcludeVat reverses this, since 120 / 1.2 = 100.
        var total = Money.Euro(100m).IncludeVat(20m);

        Assert.Equal(120m, total.Amount);
        Assert.Equal(100m, total.ExcludeVat(20m).Amount);
        // A 10% discount gives 100 × 0.9 = 90, and ExcludeDiscount gives 90 / 0.9 = 100.
        Assert.Equal(90m, Money.Euro(100m).IncludeDiscount(10m).Amount);
        Assert.Equal(100m, Money.Euro(90m).ExcludeDiscount(10m).Amount);
        // A 100% discount leaves a factor of 0 to divide by, so it is rejected as out of range.
        Assert.Throws<ArgumentOutOfRangeException>(() => Money.Euro(0m).ExcludeDiscount(100m));
    }

    [Fact]
    public void Sum_adds_same_currency_and_gives_the_default_for_none()
    {
        Assert.Equal(6m, new[] { Money.Euro(1m), Money.Euro(2m), Money.Euro(3m) }.Sum()!.Value.Amount);
        // An empty sequence has no currency to use, so Sum gives null and SumOrCreateDefault needs
        // the label.
        Assert.Null(Array.Empty<Money>().Sum());
        Assert.Equal("EUR", Array.Empty<Money>().SumOrCreateDefault("EUR").CurrencyLabel);
    }
}

public class IntervalTests
{
    private static Interval<int> Interval(int min, IntervalValueType minType, int max, IntervalValueType maxType) =>
        new(new IntervalValue<int>(min, minType), new IntervalValue<int>(max, maxType));

    [Fact]
    public void Bounds_are_included_or_excluded_by_their_type()
    {
        var closedOpen = Interval(1, IntervalValueType.Inclusive, 5, IntervalValueType.Exclusive);

        Assert.True(closedOpen.ContainsValue(1));
        Assert.True(closedOpen.ContainsValue(4));
        Assert.False(closedOpen.ContainsValue(5));
        Assert.False(closedOpen.ContainsValue(0));
        // '[' marks an included bound and ')' an excluded one.
        Assert.Equal("[1,5)", closedOpen.ToString());
    }

    [Fact]
    public void Open_ends_are_unbounded_and_a_reversed_interval_is_invalid()
    {
        // Maximum is left unset, so the interval has no upper bound and prints as ∞.
        var fromTwo = new Interval<int> { Minimum = new IntervalValue<int>(2, IntervalValueType.Exclusive) };

        Assert.True(fromTwo.ContainsValue(int.MaxValue));
        Assert.False(fromTwo.ContainsValue(2));
        Assert.Equal("(2,∞)", fromTwo.ToString());

        var reversed = Interval(5, IntervalValueType.Inclusive, 1, IntervalValueType.Inclusive);
        Assert.False(reversed.IsValid());
        // An invalid interval throws instead of answering false.
        Assert.Throws<InvalidOperationException>(() => reversed.ContainsValue(3));
    }

    [Fact]
    public void Intervals_with_the_same_ends_and_an_open_end_are_equal()
    {
        var bound = new IntervalValue<int>(5, IntervalValueType.Inclusive);

        // Intervals with a missing end must still compare equal.
        Assert.Equal(new Interval<int> { Maximum = bound }, new Interval<int> { Maximum = bound });
        Assert.Equal(new Interval<int> { Minimum = bound }, new Interval<int> { Minimum = bound });
    }

    [Theory]
    [InlineData('[', IntervalNotationPosition.Left, IntervalValueType.Inclusive)]
    [InlineData(']', IntervalNotationPosition.Left, IntervalValueType.Exclusive)]
    [InlineData('[', IntervalNotationPosition.Right, IntervalValueType.Exclusive)]
    [InlineData('>', IntervalNotationPosition.Right, IntervalValueType.Inclusive)]
    public void Notation_symbols_read_by_their_side(char symbol, IntervalNotationPosition position, IntervalValueType expected)
    {
        Assert.Equal(expected, CyroRex.Math.Helpers.IntervalValueTypeHelper.Parse(symbol, position));
    }

    [Fact]
    public void Unknown_notation_symbol_is_a_format_error()
    {
        Assert.False(CyroRex.Math.Helpers.IntervalValueTypeHelper.TryParse('x', IntervalNotationPosition.Left, out _));
        // The string overload throws FormatException, while TryParse returns false for the same
        // symbol.
        Assert.Throws<FormatException>(() => CyroRex.Math.Helpers.IntervalValueTypeHelper.Parse("x", IntervalNotationPosition.Left));
    }
}
