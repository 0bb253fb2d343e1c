/*
 * Checks that an EntityEqualityComparer subclass with no members of its own gives different hash
 * codes to entities whose ids differ.
 */
using CyroRex.Solari.Domain.Entities;

namespace CyroRex.Libraries.Tests;

public class EntityEqualityComparerTests
{
    private sealed class Item : Entity<int>
    {
        public Item(int id)
            : base(id)
        {
        }
    }

    /// <summary>
    /// Adds nothing, so the test covers the base comparer's own hashing by id.
    /// </summary>
    private sealed class ItemComparer : EntityEqualityComparer<Item, int>
    {
    }

    [Fact]
    public void Entities_with_different_ids_hash_differently()
    {
        var comparer = new ItemComparer();

        Assert.NotEqual(comparer.GetHashCode(new Item(1)), comparer.GetHashCode(new Item(2)));
    }
}
