using WellaLio;
using WellaLio.Core.Data;

namespace WellaLio.Core.Tests;

public class ReceiptValueEqualityTests
{
    [Fact]
    public void ReceiptNumberRangesCompareWithOperators()
    {
        var range = ReceiptNumberRange.Create((ReceiptNumber)5u);

        Assert.True(range == ReceiptNumberRange.Create((ReceiptNumber)5u));
        Assert.True(range != null);
    }
}
