using System.Globalization;
using CyroRex.PrismWpfApp.Core.Mvvm;
using Xunit;

namespace PortosPOS.Tests;

public sealed class BindableNumberTests
{
    [Fact]
    public void Typed_text_is_read_in_the_regional_culture_that_formats_it_before_the_ui_culture()
    {
        // Both cultures are changed for the test and restored in finally.
        var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("sk-SK");
            // In sk-SK "1,5" means 1.5, and in en-US it does not. The result shows which culture
            // parses the text.
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");

            var number = new BindableNumber { StringValue = "1,5" };

            Assert.Equal(1.5m, number.NumericValue);
        }
        finally
        {
            (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture);
        }
    }
}
