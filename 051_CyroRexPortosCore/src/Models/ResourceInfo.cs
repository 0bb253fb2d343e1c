/*
 * Describes a resource as a name, an id and an optional version number, and treats two instances
 * as equal when all three match. Both public constructors end in the three-argument constructor,
 * which validates the name and id. Equality, hashing and the == and != operators all compare the
 * same three fields ordinally. Binary serialization writes the fields under their property names,
 * and the deserialization constructor reads them back through that same validating constructor.
 */
using System;
using System.Runtime.Serialization;

namespace CyroRex.Portos.Core.Models
{
        [Serializable]
        public struct ResourceInfo: IEquatable<ResourceInfo>, ISerializable
        {
                /// <summary>
                /// Leaves Version null, so the result never equals a versioned instance with the
                /// same name and id.
                /// </summary>
                public ResourceInfo( string name, string id )
                   :this(name, id, null)
                {
                }

                public ResourceInfo( string name, string id, int? version )
                {
                        // Name rejects whitespace-only text, but Id below rejects only null or
                        // empty, so an id of " " is accepted while a name of " " throws.
                        if( string.IsNullOrWhiteSpace(name) )
                        {
                                throw new ArgumentException("Value can not be null or white-space.", nameof(name));
                        }

                        if( string.IsNullOrEmpty(id) )
                        {
                                throw new ArgumentException("Value can not be null or empty.", nameof(id));
                        }

                        Name = name;
                        Id = id;
                        Version = version;
                }

                /// <summary>
                /// Reads the keys GetObjectData writes and chains to the validating constructor, so
                /// stored data with a blank name or empty id throws ArgumentException during
                /// deserialization; Version is read as int? so a null version round-trips.
                /// </summary>
                public ResourceInfo( SerializationInfo info, StreamingContext text ) 
                  :this(info.GetString(nameof(Name)), info.GetString(nameof(Id)), (int?)info.GetValue(nameof(Version), typeof(int?)))
                {
                }

                public string Name { get; }
                
                public string Id { get; }

                public int? Version { get; }

                /// <summary>
                /// Hashes the same fields with the same ordinal rule Equals uses, so equal values
                /// always produce equal hashes.
                /// </summary>
                public override int GetHashCode()
                {
                        var hash = new HashCode();
                        hash.Add(Name, StringComparer.Ordinal);
                        hash.Add(Id, StringComparer.Ordinal);
                        hash.Add(Version);

                        return hash.ToHashCode();
                }

                public override bool Equals( object? obj )
                {
                        // A null argument or a boxed value of another type gives false.
                        return obj is ResourceInfo other ? Equals(other) : false;
                }

                public bool Equals( ResourceInfo other )
                {
                        return Equals(this, other); 
                }

                /// <summary>
                /// Comparison is ordinal and case-sensitive, so "Doc" and "doc" differ; Version
                /// uses lifted ==, so null equals only null.
                /// </summary>
                public static bool Equals( ResourceInfo first, ResourceInfo second ) 
                { 
                        return StringComparer.Ordinal.Equals(first.Name, second.Name) &&
                               StringComparer.Ordinal.Equals(first.Id, second.Id) &&
                               first.Version == second.Version;
                }

                /// <summary>
                /// Populates a <see cref="SerializationInfo"/> with the data
                /// needed to serialize the target object.
                /// </summary>
                /// <param name="info">
                /// The <see cref="SerializationInfo"/> to populate with data.
                /// </param>
                /// <param name="context">
                /// The destination for this serialization.
                /// </param>
                /// <seealso cref="ISerializable.GetObjectData(SerializationInfo, StreamingContext)"/>
                public void GetObjectData( SerializationInfo info, StreamingContext context )
                {
                        info.AddValue(nameof(Id), Id);
                        info.AddValue(nameof(Name), Name);
                        info.AddValue(nameof(Version), Version);
                }


                public static bool operator ==( ResourceInfo first, ResourceInfo second )
                        => Equals(first, second);

                public static bool operator !=( ResourceInfo first, ResourceInfo second )
                        => !(first == second);
        }
}
