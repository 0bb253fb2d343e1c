using CyroRex.Data.Mapping;
using CyroRex.Data.Mapping.Extensions;
using CyroRex.Data.Querying;

namespace CyroRex.Libraries.Tests;

public class DataMappingTests
{
    public class Node
    {
        public string? Name { get; set; }

        public Node? Parent { get; set; }
    }

    [Fact]
    public void Swapping_the_map_of_a_self_referencing_type_keeps_its_members()
    {
        var swapped = new DefaultTypeMap(typeof(Node)).Swap();
        var parent = swapped.MemberMaps.Single(i => i.DestinationMember.Name == nameof(Node.Parent));

        Assert.Equal(new[] { "Name", "Parent" }, swapped.MemberMaps.Select(i => i.DestinationMember.Name).OrderBy(i => i));
        // Parent's map points back to the same map, so the type's cycle survives the swap instead
        // of being copied level by level.
        Assert.Same(parent.TypeMap, parent.TypeMap.MemberMaps.Single(i => i.DestinationMember.Name == nameof(Node.Parent)).TypeMap);
    }

    [Fact]
    public void Two_include_options_for_the_same_member_are_equal()
    {
        // The == operator is tested, not only Equals.
        Assert.True(new IncludeOption(typeof(Node), nameof(Node.Parent)) == new IncludeOption(typeof(Node), nameof(Node.Parent)));
    }
}
