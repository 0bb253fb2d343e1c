using WellaLio.Core.Data;

namespace WellaLio.Core.Tests;

public class ReceiptTextPrintingTests
{
    [Fact]
    public void TextFromAnUnclosedTokenOnIsPrinted()
    {
        // The buffer is 40 characters wide.
        var buffer = Internals.New("App.Serialization.PrintingBuffer", 40);
        var write = Internals.Type("App.Serialization.TextPrinter").GetMethod("WriteFormattedText")!.MakeGenericMethod(buffer.GetType());
        // Default options are built from the method's own parameter type, because that type is not
        // reachable by name here.
        var noOptions = Activator.CreateInstance(write.GetParameters()[2].ParameterType);

        write.Invoke(null, new[] { buffer, new ReceiptText("Thank you\u001Asee you again"), noOptions });

        var lines = ((IEnumerable<object>)buffer.GetType().GetProperty("Blocks")!.GetValue(buffer)!).Select(b => b.GetType().GetProperty("Text")!.GetValue(b));
        Assert.Equal(new object[] { "Thank you", "\u001Asee you again" }, lines);
    }

    [Fact]
    public void SavingOverALongerFileLeavesOnlyTheNewContent()
    {
        var path = Path.GetTempFileName();
        // The existing 100 bytes are longer than the new content.
        File.WriteAllBytes(path, new byte[100]);
        try
        {
            using var writer = (IDisposable)Internals.New("App.Receipts.Printing.MemoryStreamWriter", new byte[] { 1, 2, 3 });
            Internals.Call(writer, "Write", path);
            // The file is cut to the new length, so no old bytes remain after the 3 written.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(path));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
