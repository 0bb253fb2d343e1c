using Microsoft.Extensions.Caching.Memory;

namespace WellaLio.Core.Tests;

public class WellaLioApplicationTests
{
    [Fact]
    public async Task ClearingAfterAKeyIsSetTwiceRemovesItsEntry()
    {
        var cache = Internals.New("WellaLio.Application.Services.MemoryCachingService", new MemoryCacheOptions());
        var set = cache.GetType().GetMethod("SetAsync")!.MakeGenericMethod(typeof(string));
        var replaced = new TaskCompletionSource();
        var first = new MemoryCacheEntryOptions();
        // Fires once the second set overwrites "A".
        first.RegisterPostEvictionCallback((_, _, reason, _) => { if (reason == EvictionReason.Replaced) replaced.TrySetResult(); });

        await (Task)set.Invoke(cache, new object[] { "A", "old", first, CancellationToken.None })!;
        await (Task)set.Invoke(cache, new object[] { "A", "new", new MemoryCacheEntryOptions(), CancellationToken.None })!;
        // The cache's own callback for the replaced entry runs right after this one, on the same thread.
        await replaced.Task;
        // Gives the cache's own handling of the replaced entry time to finish, so clearing cannot
        // race it.
        await Task.Delay(200);
        await Internals.CallAsync(cache, "ClearAsync", CancellationToken.None);

        var getOrCreate = cache.GetType().GetMethod("GetOrCreateAsync")!.MakeGenericMethod(typeof(string));
        // The factory's "fresh" comes back only if clearing removed "A"; a surviving "new" entry
        // would be returned instead.
        var value = await (Task<string>)getOrCreate.Invoke(cache, new object[] { "A", (Func<ICacheEntry, Task<string>>)(_ => Task.FromResult("fresh")), CancellationToken.None })!;
        Assert.Equal("fresh", value);
    }
}
