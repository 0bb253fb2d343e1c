// Stand-in for the LINQ to SQL mapping attributes of System.Data.Linq.Mapping: only the members part 075 uses.
namespace System.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DatabaseAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
        public string Name { get; set; }
    }

    public enum UpdateCheck
    {
        Always,
        Never,
        WhenChanged
    }

    /// <summary>
    /// Maps a property to a column: <see cref="Name"/> names the column (the member name when unset)
    /// and <see cref="Storage"/> names the field that holds the value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ColumnAttribute : Attribute
    {
        public string Name { get; set; }
        public string Storage { get; set; }
        public string DbType { get; set; }
        public UpdateCheck UpdateCheck { get; set; }
    }

    public abstract class MappingSource
    {
    }

    /// <summary>
    /// Mapping read from the attributes of the entity classes.
    /// </summary>
    public sealed class AttributeMappingSource : MappingSource
    {
    }
}
