using System.Runtime.Serialization;
using KeyNotFoundException = CyroRex.Configuration.Binding.Exceptions.KeyNotFoundException;

namespace CyroRex.Libraries.Tests;

public class KeyNotFoundExceptionTests
{
    [Fact]
    public void A_serialized_exception_reads_back_with_its_message_and_key()
    {
        var serializer = new DataContractSerializer(typeof(KeyNotFoundException));
        var stream = new MemoryStream();
        serializer.WriteObject(stream, new KeyNotFoundException("Setting missing.", "Printer:Name"));
        stream.Position = 0;

        var read = (KeyNotFoundException)serializer.ReadObject(stream)!;

        Assert.Equal("Setting missing.", read.Message);
        Assert.Equal("Printer:Name", read.MemberPath);
    }
}
