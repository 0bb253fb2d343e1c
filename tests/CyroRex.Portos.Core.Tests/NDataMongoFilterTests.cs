using AutoMapper;
using CyroRex.Data.MongoDB.Mapping;
using CyroRex.Data.MongoDB.NData;
using CyroRex.NData;
using CyroRex.NData.Extensions;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Driver;
using Xunit;

namespace CyroRex.Portos.Core.Tests;

/// <summary>
/// NData query filters of a model translated to MongoDB filters on its stored document.
/// </summary>
public class NDataMongoFilterTests
{
    public class Article
    {
        public string Name { get; set; }
        public int Code { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>
    /// The document differs from the model in element names and in how the price is stored. Filters
    /// therefore have to pass through the mapping.
    /// </summary>
    public class ArticleDocument
    {
        [BsonElement("name")]
        public string Name { get; set; }

        [BsonElement("code")]
        public int Code { get; set; }

        [BsonElement("price")]
        [BsonRepresentation(BsonType.String)]
        public decimal Price { get; set; }
    }

    private class ArticleFilter : QueryFilter<Article>
    {
        public ArticleFilter()
        {
            Name = GetFilterFor(nameof(Name), a => a.Name);
            Code = GetFilterFor(nameof(Code), a => a.Code);
            Price = GetFilterFor(nameof(Price), a => a.Price);
        }

        public IQueryModelMemberFilter<Article, string> Name { get; }
        public IQueryModelMemberFilter<Article, int> Code { get; }
        public IQueryModelMemberFilter<Article, decimal> Price { get; }

        public override bool Equals(QueryFilter<Article> other) => ReferenceEquals(this, other);
    }

    private static BsonDocument Translate(ArticleFilter filter)
    {
        var mapper = new MapperConfiguration(c => c.CreateMap<Article, ArticleDocument>().ReverseMap()).CreateMapper();
        var translator = new MongoFilterDefinitionNDataTranslator<ArticleDocument, Article>(new DefaultTypePairMappingProvider<Article, ArticleDocument>(mapper));
        var definition = translator.Translate(filter);
        var serializer = BsonSerializer.SerializerRegistry.GetSerializer<ArticleDocument>();
        // Rendering with the registry's serializer applies the BsonElement names and the string
        // representation.
        return definition.Render(new RenderArgs<ArticleDocument>(serializer, BsonSerializer.SerializerRegistry));
    }

    [Fact]
    public void Translate_MemberFiltersBecomeFiltersOnTheStoredElements()
    {
        var filter = new ArticleFilter();
        filter.Name.Equal("Coffee");
        filter.Code.In(new[] { 1, 2 });

        var rendered = Translate(filter);

        // The two member filters end up in one document, which MongoDB reads as a logical AND.
        Assert.Equal(BsonDocument.Parse("{ name: 'Coffee', code: { $in: [1, 2] } }"), rendered);
    }

    [Fact]
    public void Translate_RangeOnDecimalStoredAsStringComparesNumbers()
    {
        var filter = new ArticleFilter();
        filter.Price.GreaterThanOrEqual(2.5m);

        var rendered = Translate(filter);

        // The string-stored decimal becomes a $where script that converts price to a number before
        // comparing.
        Assert.Equal(new BsonDocument("$where", "Number(this.price) >= 2.5"), rendered);
    }

    [Fact]
    public void Translate_EmptyFilterMatchesEverything()
    {
        // With no member filter set, the result is an empty document, which matches every record.
        Assert.Equal(new BsonDocument(), Translate(new ArticleFilter()));
    }
}
