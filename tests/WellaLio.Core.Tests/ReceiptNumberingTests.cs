using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Services;
using WellaLio.Infrastructure;

namespace WellaLio.Core.Tests;

public class ReceiptNumberingTests
{
    private static readonly ORPCode Code = new(Receipts.CashRegisterCode);
    /// <summary>
    /// This selector covers March 2024, the same month Id uses.
    /// </summary>
    private static readonly ReceiptNumberSelector March = new(Code, (Year)2024, (Month)3);

    private static ReceiptId Id(uint number) => new(Code, (Year)2024, (Month)3, (ReceiptNumber)number);

    [Fact]
    public async Task NumberingContinuesAfterTheStoragesLastReceipt()
    {
        var numbers = new MemoryReceiptNumberRepository();
        // The storage's last receipt is 7, so numbering goes on at 8.
        using var provider = new ReceiptNumberProvider(numbers, Storage.WithLastReceipt(Id(7)), NullLoggerFactory.Instance);

        var token = await provider.TakeNextAsync(March, CancellationToken.None);
        Assert.Equal(Id(8), token.Id);

        await token.ApplyAsync(CancellationToken.None);
        // Only applying the token moves the counter. After that the repository hands out 9.
        Assert.Equal(Id(9), numbers.GetNextReceiptId(March));
    }

    [Fact]
    public void CounterOnlyMovesForward()
    {
        var numbers = new MemoryReceiptNumberRepository();
        // An empty repository starts at 1.
        Assert.Equal(Id(1), numbers.GetNextReceiptId(March));

        // The counter moves only to a strictly newer id: 5 after 1 succeeds, while 3 and another 5
        // are refused.
        Assert.True(numbers.SetNextReceiptIdIfNewer(Id(5)));
        Assert.False(numbers.SetNextReceiptIdIfNewer(Id(3)));
        Assert.False(numbers.SetNextReceiptIdIfNewer(Id(5)));
        Assert.Equal(Id(5), numbers.GetNextReceiptId(March));
    }

    [Fact]
    public async Task OneReservationAtATimeAndAReleasedNumberIsReused()
    {
        var numbers = new MemoryReceiptNumberRepository();
        using var provider = new ReceiptNumberProvider(numbers, Storage.WithLastReceipt(null), NullLoggerFactory.Instance);

        var first = await provider.TakeNextAsync(March, CancellationToken.None);
        // A second reservation while the first is still held throws.
        await Assert.ThrowsAsync<InvalidOperationException>(() => provider.TakeNextAsync(March, CancellationToken.None));

        first.Release();
        // A released token can no longer be applied.
        await Assert.ThrowsAsync<InvalidOperationException>(() => first.ApplyAsync(CancellationToken.None));

        var second = await provider.TakeNextAsync(March, CancellationToken.None);
        // The released number is handed out again.
        Assert.Equal(first.Id, second.Id);
        await second.ApplyAsync(CancellationToken.None);
        // An applied token can no longer be released.
        Assert.Throws<InvalidOperationException>(() => second.Release());
        Assert.Equal(Id(2), numbers.GetNextReceiptId(March));
    }

    [Fact]
    public async Task EachRegisterContinuesAfterItsOwnLastReceipt()
    {
        var other = new ORPCode("88812345678900002");
        var numbers = new MemoryReceiptNumberRepository();
        using var provider = new ReceiptNumberProvider(numbers, Storage.WithLastReceipt(new(other, (Year)2024, (Month)3, (ReceiptNumber)7u)), NullLoggerFactory.Instance);

        // The stored last receipt belongs to the other register, so this register still starts at
        // 1 while the other continues at 8.
        Assert.Equal(Id(1), await provider.GetNextAsync(March, CancellationToken.None));
        var token = await provider.TakeNextAsync(new(other, (Year)2024, (Month)3), CancellationToken.None);
        Assert.Equal(new ReceiptId(other, (Year)2024, (Month)3, (ReceiptNumber)8u), token.Id);
    }

    /// <summary>A record repository that answers only what the numbering asks of it: the last stored receipt of its register.</summary>
    public class Storage : DispatchProxy
    {
        private ReceiptId? last;

        internal static IRecordRepository WithLastReceipt(ReceiptId? last)
        {
            var storage = Create<IRecordRepository, Storage>();
            ((Storage)(object)storage).last = last;
            return storage;
        }

        /// <summary>
        /// Unexpected calls throw NotSupportedException, so any new dependency of the numbering
        /// shows up as a test failure.
        /// </summary>
        protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
        {
            nameof(IRecordRepository.FindLastReceiptIdAsync) => Task.FromResult(Equals(args![0], last?.CashRegisterCode) ? last! : null!),
            "add_RegistrationRequestInserted" or "remove_RegistrationRequestInserted" or "Dispose" => null,
            _ => throw new NotSupportedException(method.Name),
        };
    }
}
