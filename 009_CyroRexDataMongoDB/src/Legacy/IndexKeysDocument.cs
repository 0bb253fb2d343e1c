using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Serializers;
using MongoDB.Bson;

namespace CyroRex.Data.MongoDB.Legacy
{
    /// <summary>
    /// Index key specification that is an ordinary BsonDocument. The attribute binds the nested
    /// serializer, which writes it as a plain BsonDocument, so nothing about this subclass, such as
    /// a type or discriminator, reaches the stored index definition. Every constructor only
    /// forwards to the BsonDocument constructor with the same parameters, so element order and
    /// duplicate-name handling follow BsonDocument.
    /// </summary>
    [BsonSerializer(typeof(IndexKeysDocument.Serializer))]
    internal class IndexKeysDocument : BsonDocument
    {
        /// <summary>
        /// Initializes a new instance of the IndexKeysDocument class.
        /// </summary>
        public IndexKeysDocument()
        {
        }

        /// <summary>
        /// Initializes a new instance of the IndexKeysDocument class.
        /// </summary>
        /// <param name="allowDuplicateNames">if set to <c>true</c> duplicate names are allowed.</param>
        public IndexKeysDocument(bool allowDuplicateNames)
            : base(allowDuplicateNames)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IndexKeysDocument class.
        /// </summary>
        /// <param name="element">The element.</param>
        public IndexKeysDocument(BsonElement element)
            : base(element)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IndexKeysDocument class.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        public IndexKeysDocument(System.Collections.Generic.Dictionary<string, object> dictionary)
            : base(dictionary)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IndexKeysDocument class.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="keys">The keys.</param>
        [System.Obsolete("Use IndexKeysDocument<IEnumerable<BsonElement> elements) instead.")]
        public IndexKeysDocument(System.Collections.Generic.Dictionary<string, object> dictionary, System.Collections.Generic.IEnumerable<string> keys) : base(dictionary, keys) { }
        /// <summary>
        /// Initializes a new instance of the IndexKeysDocument class.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        public IndexKeysDocument(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, object>> dictionary) : base(dictionary) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexKeysDocument"/> class.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="keys">The keys.</param>
        [System.Obsolete("Use IndexKeysDocument<IEnumerable<BsonElement> elements) instead.")]
        public IndexKeysDocument(System.Collections.Generic.IDictionary<string, object> dictionary, System.Collections.Generic.IEnumerable<string> keys) : base(dictionary, keys) { }

        /// <summary>
        /// Initializes a new instance of the IndexKeysDocument class.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        public IndexKeysDocument(System.Collections.IDictionary dictionary) : base(dictionary) { }

        /// <summary>
        /// Initializes a new instance of the IndexKeysDocument class.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="keys">The keys.</param>
        [System.Obsolete("Use IndexKeysDocument<IEnumerable<BsonElement> elements) instead.")]
        public IndexKeysDocument(System.Collections.IDictionary dictionary, System.Collections.IEnumerable keys) : base(dictionary, keys) { }

        /// <summary>
        /// Initializes a new instance of the IndexKeysDocument class.
        /// </summary>
        /// <param name="elements">The elements.</param>
        public IndexKeysDocument(System.Collections.Generic.IEnumerable<BsonElement> elements)
            : base(elements)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IndexKeysDocument class.
        /// </summary>
        /// <param name="elements">The elements.</param>
        [System.Obsolete("Use IndexKeysDocument<IEnumerable<BsonElement> elements) instead.")]
        public IndexKeysDocument(params BsonElement[] elements) : base(elements) { }

        /// <summary>
        /// Initializes a new instance of the IndexKeysDocument class.
        /// </summary>
        /// <param name="name">The name of the element.</param>
        /// <param name="value">The value of the element.</param>
        public IndexKeysDocument(string name, BsonValue value) : base(name, value) { }

        /// <summary>
        /// Serializes the value through the nominal BsonDocument serializer. Without it, the driver
        /// would pick a serializer by the actual subclass type.
        /// </summary>
        internal class Serializer : SerializeAsNominalTypeSerializer<IndexKeysDocument, BsonDocument>
        {
            /// <summary>
            /// The parameterless constructor is needed so the attribute can create the serializer
            /// by reflection.
            /// </summary>
            public Serializer()
            {
            }
        }
    }
}
