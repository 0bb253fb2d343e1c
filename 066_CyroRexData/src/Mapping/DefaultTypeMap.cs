using CyroRex.Reflection.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CyroRex.Data.Mapping
{
    /// <summary>
    /// Base class for all type maps.
    /// </summary>
    public class DefaultTypeMap : ITypeMap
    {
        private readonly Type type;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultTypeMap" /> class.
        /// </summary>
        /// <param name="type">Source and destination types.</param>
        /// <exception cref="ArgumentNullException"><paramref name="type" /> is null.</exception>
        public DefaultTypeMap(Type type)
        {
            this.type = type ?? throw new ArgumentNullException(nameof(type));

            MemberMaps = CreateMemberMaps();
            Types = new TypePair(type, type);
        }

        /// <summary>
        /// Gets type source and destination types map.
        /// </summary>
        public TypePair Types { get; }

        /// <summary>
        /// Gets collection of object mape member maps.
        /// </summary>
        public IEnumerable<IObjectMemberMap> MemberMaps { get; }

        /// <summary>
        /// Creates source-destination member map collection.
        /// </summary>
        /// <returns>Collection of <see cref="IObjectMemberMap" />.</returns>
        protected virtual IEnumerable<IObjectMemberMap> CreateMemberMaps()
        {
            // Only public instance properties are picked up; fields never appear, whatever the
            // flags say.
            var members = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty | BindingFlags.GetField);
            // Select is lazy, so member maps are built on each enumeration of MemberMaps, not in
            // the constructor.
            var memberMaps = members.Select<PropertyInfo, IObjectMemberMap>(CreateMemberMap);
            return memberMaps;
        }

        private static IObjectMemberMap CreateMemberMap(MemberInfo memberInfo)
        {
            // Source and destination are the same member, so each property maps to itself, and
            // cached entries are shared across maps.
            return ObjectMemberMapCache.GetOrAdd(memberInfo, memberInfo, CreateDefaultObjectMemberMap);
        }

        private static IObjectMemberMap CreateDefaultObjectMemberMap(MemberInfo sourceMember, MemberInfo destinationMember)
        {
            return new DefaultObjectMemberMap(sourceMember, destinationMember);
        }
    }
}
