/*
 * Serializes two KeyNotFoundException types with DataContractSerializer and reads each back. The
 * first is the Configuration.Binding one, imported by alias; the second is the Metadata.Binding
 * one. Each test checks that the message and MemberPath come back unchanged.
 */
using System.Runtime.Serialization;
using KeyNotFoundException = CyroRex.Configuration.Binding.Exceptions.KeyNotFoundException;

namespace CyroRex.Libraries.Tests;

public class KeyNotFoundExceptionTests
{
    [Fact]
    public void A_serialized_exception_reads_back_with_its_message_and_key()
    {
        var read = RoundTrip(new KeyNotFoundException("Setting missing.", "Printer:Name"));

        Assert.Equal("Setting missing.", read.Message);
        Assert.Equal("Printer:Name", read.MemberPath);
    }

    [Fact]
    public void A_serialized_metadata_exception_reads_back_with_its_message_and_key()
    {
        var read = RoundTrip(new CyroRex.Metadata.Binding.KeyNotFoundException("Setting missing.", "Printer:Name"));

        Assert.Equal("Setting missing.", read.Message);
        Assert.Equal("Printer:Name", read.MemberPath);
    }

    private static T RoundTrip<T>(T exception)
    {
        var serializer = new DataContractSerializer(typeof(T));
        var stream = new MemoryStream();
        serializer.WriteObject(stream, exception);
        // Rewinds the stream so that ReadObject starts at the first byte written; without this it
        // would read from the end.
        stream.Position = 0;

        return (T)serializer.ReadObject(stream)!;
    }
}
