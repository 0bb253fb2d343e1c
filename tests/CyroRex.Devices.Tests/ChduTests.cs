using CyroRex.GardaVio;
using CyroRex.SerialTransport;
using Xunit;

namespace CyroRex.Devices.Tests;

public class ChduTests
{
    /// <summary>
    /// Records each request and answers with the queued responses, or throws the given error.
    /// </summary>
    private sealed class ScriptedTransport : ITransport
    {
        private readonly Queue<byte[]> _responses;
        private readonly Exception? _error;

        /// <summary>
        /// With no arguments this gives an empty queue, so a further call would make Dequeue throw
        /// InvalidOperationException.
        /// </summary>
        public ScriptedTransport(params byte[][] responses) => _responses = new Queue<byte[]>(responses);

        public ScriptedTransport(Exception error) : this() => _error = error;

        public List<(byte[] Request, long ReadLength)> Requests { get; } = new();

        public Task<byte[]> WriteAndReadAsync(byte[] data, long readLength, CancellationToken cancellationToken)
        {
            Requests.Add((data, readLength));
            // The request is recorded before the throw, and the throw happens synchronously rather
            // than in a returned task.
            if (_error != null)
                throw _error;
            return Task.FromResult(_responses.Dequeue());
        }

        public void Dispose()
        {
        }
    }

    [Fact]
    public async Task GetStatus_sends_TR_and_parses_flags_firmware_and_next_write_offset()
    {
        // '+' writable, '1' printer ready, firmware 105 = 1.5, next write offset 1000.
        var transport = new ScriptedTransport(new byte[] { (byte)'+', (byte)'1', 105, 0, 0xE8, 0x03, 0, 0 });
        using var chdu = new Chdu(transport, ownsTransport: true);

        var status = await chdu.GetStatusAsync(CancellationToken.None);

        Assert.Equal(new byte[] { (byte)'T', (byte)'R', 0, 0, 0, 0, 0, 0 }, transport.Requests[0].Request);
        Assert.Equal(8, transport.Requests[0].ReadLength);
        Assert.False(status.IsReadOnly);
        Assert.True(status.IsPrinterReady);
        Assert.Equal("v1.05", status.FirmwareVersionString);
        Assert.Equal(1000u, (uint)status.NextWriteBlockOffset);
        Assert.Equal(Chdu.TotalBlocksCount - 1000, status.FreeBlocks);
    }

    [Fact]
    public async Task Write_frames_mode_length_index_and_data_and_checks_the_written_count()
    {
        var index = new byte[] { 1, 2, 3, 4 };
        var data = new byte[300];
        data[299] = 0xAA;
        // Each WriteAsync takes one queued answer. Bytes 2 and 3 are the written count (0x2C, 0x01
        // = 300; 0x2B, 0x01 = 299), and byte 4 is the address, 7.
        var transport = new ScriptedTransport(
            new byte[] { (byte)'+', 0, 0x2C, 0x01, 7, 0, 0, 0 },
            new byte[] { (byte)'+', 0, 0x2B, 0x01, 8, 0, 0, 0 });
        using var chdu = new Chdu(transport, ownsTransport: true);

        var result = await chdu.WriteAsync(index, data, ChduWriteMode.SaveAndPrint, CancellationToken.None);

        var request = transport.Requests[0].Request;
        // The 300-byte length goes out little-endian as 0x2C, 0x01, followed by the four index
        // bytes.
        Assert.Equal(new byte[] { (byte)'D', (byte)'P', 0x2C, 0x01, 1, 2, 3, 4 }, request[..8]);
        Assert.Equal(data, request[8..]);
        Assert.Equal(7u, (uint)result.Address);
        // The device reports 299 of 300 bytes written.
        await Assert.ThrowsAsync<GardaVioTransportException>(() => chdu.WriteAsync(index, data, ChduWriteMode.Save, CancellationToken.None));
    }

    [Fact]
    public async Task ReadBlock_reads_the_header_first_and_then_the_data_it_announces()
    {
        // The header announces 3 data bytes (3, 0), so the second read expects 8 header bytes plus
        // 3, which is 11.
        var transport = new ScriptedTransport(
            new byte[] { (byte)'+', 1, 3, 0, 9, 9, 9, 9 },
            new byte[] { (byte)'+', 1, 3, 0, 9, 9, 9, 9, 0xA, 0xB, 0xC });
        using var chdu = new Chdu(transport, ownsTransport: true);

        var block = await chdu.ReadBlockAsync(0x01020304u, CancellationToken.None);

        // Address 0x01020304 goes out little-endian in the last four bytes as 4, 3, 2, 1.
        Assert.Equal(new byte[] { (byte)'R', (byte)'I', 0, 0, 4, 3, 2, 1 }, transport.Requests[0].Request);
        Assert.Equal(8, transport.Requests[0].ReadLength);
        Assert.Equal(new byte[] { (byte)'R', (byte)'D', 0, 0, 4, 3, 2, 1 }, transport.Requests[1].Request);
        Assert.Equal(11, transport.Requests[1].ReadLength);
        Assert.Equal(new byte[] { 0xA, 0xB, 0xC }, block.GetData().ToByteArray());
    }

    [Fact]
    public async Task Error_responses_and_transport_failures_become_GardaVio_exceptions()
    {
        using var failing = new Chdu(new ScriptedTransport(new byte[] { (byte)'E', (byte)'R', 0, 0, 0, 0, 0, 0 }), true);
        var failed = await Assert.ThrowsAsync<GardaVioCommandFailedException>(() => failing.ReadBlockInfoAsync(5u, CancellationToken.None));
        Assert.Equal(ChduErrorCode.ArgumentOutOfRange, failed.Code);

        var timeout = new ReadTransportException("COM9", "timed out", new ReadTimeoutException(500, "COM9"));
        using var silent = new Chdu(new ScriptedTransport(timeout), true);
        var transportError = await Assert.ThrowsAsync<GardaVioTransportException>(() => silent.GetStatusAsync(CancellationToken.None));
        Assert.Contains("500 ms", transportError.Message);
        Assert.Same(timeout, transportError.InnerException);
    }
}
