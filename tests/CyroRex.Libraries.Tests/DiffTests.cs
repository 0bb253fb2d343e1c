using CyroRex.Diff;
using CyroRex.Solari.Domain.Entities;

namespace CyroRex.Libraries.Tests;

public class DiffTests
{
    public class Person
    {
        public string? Name { get; set; }

        public int Age { get; set; }
    }

    public class PersonDelta : ObjectDelta<Person>
    {
        public PersonDelta(Person? newValue, Person? originalValue)
            : base(newValue is null ? null : new DeltaValue<Person>(newValue), originalValue is null ? null : new DeltaValue<Person>(originalValue))
        {
            // For registers a member. Every registered member appears among the entries, whether
            // changed or not.
            Name = For(i => i.Name);
            Age = For(i => i.Age);
        }

        public Delta<string?> Name { get; }

        public Delta<int> Age { get; }
    }

    [Fact]
    public void An_update_reports_only_the_changed_members()
    {
        var delta = new PersonDelta(new Person { Name = "Eva", Age = 31 }, new Person { Name = "Eva", Age = 30 });

        Assert.True(delta.IsChanged());
        Assert.True(delta.Age.IsUpdated(out var change));
        Assert.Equal(30, change!.OldValue.Value);
        Assert.Equal(31, change.NewValue.Value);
        Assert.False(delta.Name.IsChanged());
        // Name is listed even though only Age changed.
        Assert.Equal(new[] { "Age", "Name" }, delta.GetEntries().Keys.OrderBy(i => i));
    }

    [Fact]
    public void Equal_objects_are_unchanged_and_a_missing_original_is_a_creation()
    {
        Assert.False(new PersonDelta(new Person { Name = "Eva" }, new Person { Name = "Eva" }).IsChanged());

        var created = new PersonDelta(new Person { Name = "Eva" }, null);
        // A null original makes the whole object Created, and its members are created with it.
        Assert.Equal(DeltaState.Created, created.GetStatus());
        Assert.True(created.Name.IsCreated(out var name));
        Assert.Equal("Eva", name!.Value);
    }

    public class MemberlessDelta : ObjectDelta<Person>
    {
        public MemberlessDelta(Person? newValue)
            : base(newValue is null ? null : new DeltaValue<Person>(newValue), null)
        {
        }
    }

    [Fact]
    public void An_added_object_without_registered_members_is_a_change()
    {
        // There are no registered members, yet creating the object still counts as a change.
        Assert.True(new MemberlessDelta(new Person { Name = "Eva" }).IsChanged());
    }

    [Fact]
    public void A_dictionary_delta_tells_added_removed_and_changed_keys()
    {
        var original = new Dictionary<string, int> { ["a"] = 1, ["b"] = 2, ["c"] = 3 };
        var current = new Dictionary<string, int> { ["a"] = 1, ["b"] = 5, ["d"] = 4 };

        // Keys are compared one by one: a is equal in both, b has a new value, c exists only in
        // the original, and d only in the current.
        var delta = Delta.Updated<Dictionary<string, int>, int>(current, original);
        var entries = delta.GetEntries();

        Assert.Equal(DeltaState.Unchanged, entries["a"].GetStatus());
        Assert.Equal(DeltaState.Updated, entries["b"].GetStatus());
        Assert.Equal(DeltaState.Deleted, entries["c"].GetStatus());
        Assert.Equal(DeltaState.Created, entries["d"].GetStatus());
        Assert.True(delta.IsChanged());
    }

    public class Order : AggregateRoot<int>
    {
    }

    public class OrderDelta : AggregateRootDelta<Order, int>
    {
        public OrderDelta(Order newValue, Order originalValue)
            : base(new DeltaValue<Order>(newValue), new DeltaValue<Order>(originalValue))
        {
        }
    }

    [Fact]
    public void An_aggregate_delta_tells_a_changed_concurrency_stamp()
    {
        // Two newly made orders are expected to differ in their concurrency stamp, so each
        // instance must get its own.
        Assert.True(new OrderDelta(new Order(), new Order()).ConcurrencyStamp.IsChanged());
    }
}
