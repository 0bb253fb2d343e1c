/*
 * Checks that the two double-size tests of the font style extensions each read their own
 * text-format flag, so double height satisfies only the height test and double width only the
 * width test.
 */
using WellaLio.Core.Printing;

namespace WellaLio.Core.Tests;

public class FontStyleExtensionsTests
{
    [Fact]
    public void EachDoubleSizeTestReadsItsOwnFlag()
    {
        const string type = "App.Receipts.Printing.FontStyleExtensions";

        Assert.Equal(true, Internals.CallStatic(type, "IsDoubleHeight", TextFormat.DoubleHeight));
        Assert.Equal(false, Internals.CallStatic(type, "IsDoubleHeight", TextFormat.DoubleWidth));
        Assert.Equal(true, Internals.CallStatic(type, "IsDoubleWidth", TextFormat.DoubleWidth));
        Assert.Equal(false, Internals.CallStatic(type, "IsDoubleWidth", TextFormat.DoubleHeight));
    }
}
