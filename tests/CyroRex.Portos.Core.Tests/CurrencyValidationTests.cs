using CyroRex.mPOS.Core.Models;
using CyroRex.Validation.Extensions;
using Xunit;

namespace CyroRex.Portos.Core.Tests;

/// <summary>
/// A currency validates itself with its rules, the label rule being a property validator of the older form.
/// </summary>
public class CurrencyValidationTests
{
    private static Currency Create(string label) => new Currency { Label = label, ExchangeRate = 1m, Description = "Euro" };

    [Fact]
    public void Validate_ValidCurrencyHasNoErrors()
    {
        Assert.False(Create("EUR").Validate().HasErrors);
    }

    [Fact]
    public void Validate_OverlongLabelFailsOnTheLabel()
    {
        var result = Create("EURO").Validate();

        Assert.True(result.HasErrors);
        Assert.Contains(result.Errors, e => e.MemberName == nameof(Currency.Label));
    }
}
