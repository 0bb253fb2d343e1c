using WellaLio.Core.Data;

namespace WellaLio.Core.Tests;

public class ReceiptTextPrintingTests
{
    [Fact]
    public void TextFromAnUnclosedTokenOnIsPrinted()
    {
        var buffer = Internals.New("App.Serialization.PrintingBuffer", 40);
        var write = Internals.Type("App.Serialization.TextPrinter").GetMethod("WriteFormattedText")!.MakeGenericMethod(buffer.GetType());
        var noOptions = Activator.CreateInstance(write.GetParameters()[2].ParameterType);

        write.Invoke(null, new[] { buffer, new ReceiptText("Thank you\u001Asee you again"), noOptions });

        var lines = ((IEnumerable<object>)buffer.GetType().GetProperty("Blocks")!.GetValue(buffer)!).Select(b => b.GetType().GetProperty("Text")!.GetValue(b));
        Assert.Equal(new object[] { "Thank you", "\u001Asee you again" }, lines);
    }
}
