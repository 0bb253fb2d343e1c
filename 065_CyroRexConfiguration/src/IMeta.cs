using System.Collections.Generic;

namespace CyroRex.Configuration
{
    /// <summary>
    /// Metadata: values under colon-separated keys, readable by key or as a tree of scopes.
    /// </summary>
    public interface IMeta
    {
        /// <summary>
        /// Null when the key holds no value.
        /// </summary>
        MetaValue? this[string key] { get; }

        IMetaScope GetScope(string key);

        IEnumerable<IMetaScope> GetChildren();
    }

    /// <summary>
    /// A node of the metadata tree: its own key segment, its full path and its value, if any.
    /// </summary>
    public interface IMetaScope : IMeta
    {
        string Key { get; }

        string Path { get; }

        /// <summary>
        /// Null means the scope has only children.
        /// </summary>
        MetaValue? Value { get; }
    }

    /// <summary>
    /// Implemented by objects that fill themselves from metadata.
    /// </summary>
    public interface IMetaBindable
    {
        void Bind(IMeta meta);
    }

    /// <summary>
    /// Implemented by objects that can produce their own metadata.
    /// </summary>
    public interface IMetaSerializable
    {
        IMeta GetMeta();
    }

    /// <summary>
    /// Whether a token holds a value or opens a scope.
    /// </summary>
    public enum MetaTokenType
    {
        Value,
        Scope
    }
}
