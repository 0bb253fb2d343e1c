using System.Globalization;
using CyroRex.NData;
using CyroRex.NData.Edm;
using CyroRex.NData.Edm.Converters;
using CyroRex.NData.Edm.Parsers;
using CyroRex.NData.Edm.Serializers;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;

namespace CyroRex.Libraries.Tests;

/// <summary>
/// Tests for the NData query filters: member filters, single operations, the query expression text
/// and the serializer.
/// </summary>
public class NDataTests
{
    public class Item
    {
        public string? Name { get; set; }

        public int Quantity { get; set; }
    }

    /// <summary>
    /// The parameterless constructor is the one the tests use when they add operations by hand. The
    /// other constructor takes operations from a provider, as the serializer test does.
    /// </summary>
    public class ItemQueryFilter : QueryFilter<Item>
    {
        public ItemQueryFilter() : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        public ItemQueryFilter(IQueryModelFilterOperationProvider operationProvider) : base(operationProvider)
        {
            // The names given here are the query keys: the serializer writes "Quantity" and
            // "Name", and the provider binds by the same keys.
            Name = GetFilterFor(nameof(Name), i => i.Name!);
            Quantity = GetFilterFor(nameof(Quantity), i => i.Quantity);
        }

        public IQueryModelMemberFilter<Item, string> Name { get; }

        public IQueryModelMemberFilter<Item, int> Quantity { get; }

        /// <summary>
        /// Equal only to another ItemQueryFilter whose filters match one by one, in the same order.
        /// </summary>
        public override bool Equals(QueryFilter<Item> other) => other is ItemQueryFilter && GetAllFilters().SequenceEqual(other.GetAllFilters());
    }

    /// <summary>Converts query text with the invariant rules of System.Convert.</summary>
    private sealed class InvariantConverter : IConverter
    {
        public object Convert(string value, Type type) => Convert(value, type, CultureInfo.InvariantCulture);

        /// <summary>
        /// Array types read the text as a list through ArrayArgumentParser and convert each item to
        /// the element type. Text that does not parse as a list throws FormatException. Other types
        /// go straight to ChangeType.
        /// </summary>
        public object Convert(string value, Type type, CultureInfo cultureInfo) =>
            type.IsArray
                ? ArrayArgumentParser.Instance.TryParse(value, out var items)
                    ? ToArray(items.Select(i => System.Convert.ChangeType(i, type.GetElementType()!, cultureInfo)).ToArray(), type.GetElementType()!)
                    : throw new FormatException()
                : System.Convert.ChangeType(value, type, cultureInfo);

        /// <summary>
        /// An object[] cannot be cast to string[], so the items are copied into an array of the
        /// element type. The cast to string[] below depends on this.
        /// </summary>
        private static Array ToArray(object[] items, Type elementType)
        {
            var array = Array.CreateInstance(elementType, items.Length);
            items.CopyTo(array, 0);
            return array;
        }
    }

    [Fact]
    public void A_model_passes_when_every_member_operation_passes()
    {
        var filter = new ItemQueryFilter();
        // The bounds are checked at both ends: 2 passes the inclusive gte, while 10 fails the
        // strict lt.
        filter.Quantity.AddOperation(new GteQueryModelFilterOperation(typeof(int), 2));
        filter.Quantity.AddOperation(new LtQueryModelFilterOperation(typeof(int), 10));
        filter.Name.AddOperation(new InQueryModelFilterOperation(typeof(string), new object[] { "tea", "coffee" }));

        Assert.True(filter.Filter(new Item { Name = "tea", Quantity = 2 }));
        Assert.False(filter.Filter(new Item { Name = "tea", Quantity = 10 }));
        Assert.False(filter.Filter(new Item { Name = "milk", Quantity = 5 }));
        Assert.Equal(2, filter.GetMemberFilters().Count());
    }

    [Fact]
    public void Operations_compare_by_their_own_rule()
    {
        Assert.True(new EqQueryModelFilterOperation(typeof(string), "a").Passes("a"));
        Assert.True(new NeqQueryModelFilterOperation(typeof(string), "a").Passes("b"));
        Assert.True(new NinQueryModelFilterOperation(typeof(int), new object[] { 1, 2 }).Passes(3));
        // Gt is strict, so 5 does not pass "> 5". Lte includes its bound.
        Assert.False(new GtQueryModelFilterOperation(typeof(int), 5).Passes(5));
        Assert.True(new LteQueryModelFilterOperation(typeof(int), 5).Passes(5));
        // The argument must match the declared type when the operation is built, so the string "5"
        // is refused for int. Passes checks the tested value's type the same way.
        Assert.Throws<ArgumentException>(() => new EqQueryModelFilterOperation(typeof(int), "5"));
        Assert.Throws<ArgumentException>(() => new GtQueryModelFilterOperation(typeof(int), 1).Passes("x"));
    }

    [Fact]
    public void Equal_operations_make_equal_filters_whatever_their_order()
    {
        var first = new QueryModelFilter<int>(new IQueryModelFilterOperation[]
        {
            new GtQueryModelFilterOperation(typeof(int), 1), new NeqQueryModelFilterOperation(typeof(int), 3)
        });
        var second = new QueryModelFilter<int>(new IQueryModelFilterOperation[]
        {
            new NeqQueryModelFilterOperation(typeof(int), 3), new GtQueryModelFilterOperation(typeof(int), 1)
        });

        // Equality and the hash code ignore the order of the operations.
        Assert.True(first.Equals(second));
        Assert.Equal(first.GetHashCode(), second.GetHashCode());
        // The same operation with a different argument (2 instead of 1) makes the filters unequal.
        Assert.False(first.Equals(new QueryModelFilter<int>(new[] { new GtQueryModelFilterOperation(typeof(int), 2) })));
    }

    [Fact]
    public void Member_filters_on_other_members_are_not_equal()
    {
        // The models and members differ, and the cast to object selects the general Equals
        // overload.
        Assert.False(new QueryModelMemberFilter<Item, int>("Quantity").Equals((object)new QueryModelMemberFilter<DateTime, int>("Day")));
    }

    [Fact]
    public void A_query_expression_parses_into_named_operations_with_converted_arguments()
    {
        // ";" separates operations and ":" separates a name from its arguments. A comma splits
        // list items unless it is inside quotes, so this gives gte [2] and in ["a,b", "c"].
        var input = new StringValueProviderResult("gte:2;in:\"a,b\",c", CultureInfo.InvariantCulture, new InvariantConverter());

        Assert.True(QueryMemberFilterExpressionParser.TryParse(input, out var results));

        var operations = results.ToList();
        Assert.Equal(new[] { "gte", "in" }, operations.Select(i => i.OperationName));
        Assert.Equal(2, operations[0].Args[0].ConvertTo(typeof(int)));
        Assert.Equal(new[] { "a,b", "c" }, operations[1].Args[0].AsArray().Select(i => i.GetValue(typeof(string))));
        Assert.Equal(new[] { "a,b", "c" }, (string[])operations[1].Args[0].ConvertTo(typeof(string[])));
    }

    [Fact]
    public void An_operation_without_its_separator_is_rejected()
    {
        // Without a ":" there are no arguments, and the whole expression is refused.
        var input = new StringValueProviderResult("gte", CultureInfo.InvariantCulture, new InvariantConverter());

        Assert.False(QueryMemberFilterExpressionParser.TryParse(input, out _));
    }

    [Fact]
    public void Quoting_round_trips_special_characters_and_null()
    {
        // A value holding ":" is quoted on the way out and unquoted on the way back.
        Assert.Equal("\"a:b\"", QueryMemberFilterExpressionParser.Escape("a:b"));
        Assert.Equal("a:b", QueryMemberFilterExpressionParser.Unescape("\"a:b\""));
        // Null survives being escaped and then unescaped.
        Assert.Null(QueryMemberFilterExpressionParser.Unescape(QueryMemberFilterExpressionParser.Escape(null!)));
    }

    [Fact]
    public void A_filter_serializes_to_query_values_and_back_into_operations()
    {
        var filter = new ItemQueryFilter();
        filter.Quantity.AddOperation(new GtQueryModelFilterOperation(typeof(int), 5));
        filter.Name.AddOperation(new InQueryModelFilterOperation(typeof(string), new object[] { "a:b", "c" }));

        var query = QueryFilterSerializer.Serialize(filter);

        // One query value per member, keyed by the member name. "a:b" is quoted because of its
        // colon, while "c" is not.
        Assert.Equal("gt:5", query["Quantity"]);
        Assert.Equal("in:\"a:b\",c", query["Name"]);

        // Only Quantity gets an operation, so the items with a null Name still pass. 5 fails the
        // strict gt 5 and 6 passes.
        var provider = new HttpQueryModelFilterOperationProvider(new[]
        {
            new KeyValuePair<string, IQueryModelFilterOperation>("Quantity", new GtQueryModelFilterOperation(typeof(int), 5))
        });
        var bound = new ItemQueryFilter(provider);
        Assert.False(bound.Filter(new Item { Quantity = 5 }));
        Assert.True(bound.Filter(new Item { Quantity = 6 }));
    }
}
