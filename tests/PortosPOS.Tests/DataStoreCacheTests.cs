using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.POS.Modules.Api.Services.Data;
using Xunit;

namespace PortosPOS.Tests;

public sealed class DataStoreCacheTests
{
    private static ArticleCategory Category(string label, int version)
    {
        var category = new ArticleCategory(label, label);
        category.SetVersion(version);
        return category;
    }

    /// <summary>
    /// All three caches get the same maximum size.
    /// </summary>
    private static DataStoreMemoryCachingOptions Options(int maxSize)
    {
        var options = new DataStoreMemoryCachingOptions();
        options.ModelCache.MaxSize = maxSize;
        options.QueryResultCache.MaxSize = maxSize;
        options.QueryCountResultCache.MaxSize = maxSize;
        return options;
    }

    [Fact]
    public void Model_cache_keeps_a_model_until_a_newer_version_comes()
    {
        var cache = new MemoryDataStoreCache<ArticleCategory>(Options(10));

        // Set returns true only when it stores the model: the first time, or with a higher
        // version. An equal or lower version is refused.
        Assert.True(cache.Model.Set(Category("Drinks", 2)));
        Assert.False(cache.Model.Set(Category("Drinks", 2)));
        Assert.False(cache.Model.Set(Category("Drinks", 1)));
        Assert.True(cache.Model.TryGet("Drinks", out var cached));
        Assert.Equal(2, cached!.GetVersion());

        Assert.True(cache.Model.Set(Category("Drinks", 3)));
        Assert.True(cache.Model.TryGet("Drinks", out cached));
        Assert.Equal(3, cached!.GetVersion());
    }

    [Fact]
    public void Full_cache_drops_the_least_recently_used_model()
    {
        var cache = new MemoryDataStoreCache<ArticleCategory>(Options(2));

        cache.Model.Set(Category("Drinks", 1));
        cache.Model.Set(Category("Food", 1));
        // Reading Drinks makes Food the least recently used, so adding Desserts past the size of 2
        // evicts Food.
        Assert.True(cache.Model.TryGet("Drinks", out _));
        cache.Model.Set(Category("Desserts", 1));

        Assert.True(cache.Model.TryGet("Drinks", out _));
        Assert.False(cache.Model.TryGet("Food", out _));
        Assert.True(cache.Model.TryGet("Desserts", out _));
    }

    [Fact]
    public void Removing_a_model_drops_only_the_query_results_holding_it()
    {
        var cache = new MemoryDataStoreCache<ArticleCategory>(Options(10));
        var query = new ArticleCategoryQuery();
        cache.QueryResult.Set("all", new QueryResult<ArticleCategory>(query, new[] { Category("Drinks", 1), Category("Food", 1) }));
        cache.QueryResult.Set("food", new QueryResult<ArticleCategory>(query, new[] { Category("Food", 1) }));

        // Only "all" holds Drinks, so one result is removed and "food" stays.
        Assert.Equal(1, cache.QueryResult.RemoveResultsWithModelId("Drinks"));

        Assert.False(cache.QueryResult.TryGet("all", out _));
        Assert.True(cache.QueryResult.TryGet("food", out _));
    }

    [Fact]
    public void Managed_cache_stores_nothing_while_disabled()
    {
        // A managed cache starts disabled: Set refuses and TryGet finds nothing.
        var cache = new ManagedDataStoreCache<string, ArticleCategory>(new MemoryDataStoreCache<ArticleCategory>(Options(10)));

        Assert.False(cache.Model.Set(Category("Drinks", 1)));
        Assert.False(cache.Model.TryGet("Drinks", out _));

        cache.Enabled = true;
        Assert.True(cache.Model.Set(Category("Drinks", 1)));
        Assert.True(cache.Model.TryGet("Drinks", out _));

        cache.Enabled = false;
        // Disabling the cache also hides entries stored while it was enabled.
        Assert.False(cache.Model.TryGet("Drinks", out _));
    }
}
