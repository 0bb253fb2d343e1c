using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyroRex.Reflection.Extensions;

namespace CyroRex.Data.Mapping.Extensions
{
    /// <summary>
    /// Defines <see cref="ITypeMap"/> extension methods.
    /// </summary>
    public static class ITypeMapExtensions
    {
        internal static string ToString(this ITypeMap self, MapMemberPathDirection direction)
        {
            var sourceDestination = self.Types;

            switch (direction)
            {
                case MapMemberPathDirection.SourceToDestination:
                    break;
                case MapMemberPathDirection.DestinationToSource:
                    // In the DestinationToSource direction the pair is swapped so the text still
                    // reads from the starting type.
                    sourceDestination = sourceDestination.Swap();
                    break;
                default:
                    throw new NotSupportedException();
            }

            return $"{sourceDestination.SourceType} -> {sourceDestination.DestinationType}";
        }

        internal static IEnumerable<IObjectMemberMap> GetMemberMapsBySourceMemberName(this ITypeMap self, string sourceMemberName)
        {
            // Names are compared ordinally and case-sensitively; the result is materialized to an
            // array.
            var mappedObjects = self.MemberMaps.Where(i => string.Equals(i.SourceMember.Name, sourceMemberName)).ToArray();

            return mappedObjects;
        }

        internal static IEnumerable<IObjectMemberMap> GetMemberMapsByDestinationMemberName(this ITypeMap self, string destinationMemberName)
        {
            var mappedObjects = self.MemberMaps.Where(i => string.Equals(i.DestinationMember.Name, destinationMemberName)).ToArray();

            return mappedObjects;
        }

        internal static IEnumerable<IObjectMemberMap> GetMemberMaps(this ITypeMap self, string memberName, MapMemberPathDirection direction)
        {
            switch (direction)
            {
                case MapMemberPathDirection.SourceToDestination:
                    return self.GetMemberMapsBySourceMemberName(memberName);
                case MapMemberPathDirection.DestinationToSource:
                    return self.GetMemberMapsByDestinationMemberName(memberName);
                default:
                    throw new NotSupportedException();
            }
        }

        internal static string GetMemberName(this IObjectMemberMap self, MapMemberPathDirection direction)
        {
            switch (direction)
            {
                case MapMemberPathDirection.SourceToDestination:
                    return self.DestinationMember.Name;
                case MapMemberPathDirection.DestinationToSource:
                    return self.SourceMember.Name;
                default:
                    throw new NotSupportedException();
            }
        }

        internal static TypePair GetMemberMapTypePair(this IObjectMemberMap self, MapMemberPathDirection direction)
        {
            var sourceType = self.SourceMember.GetUnderlyingType();
            var destinationType = self.DestinationMember.GetUnderlyingType();

            switch (direction)
            {
                case MapMemberPathDirection.SourceToDestination:
                    return new TypePair(sourceType, destinationType);
                case MapMemberPathDirection.DestinationToSource:
                    return new TypePair(destinationType, sourceType);
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Swaps the source and destination members of a <see cref="ITypeMap" /> instance's members.
        /// </summary>
        /// <param name="self">Source-destination type map.</param>
        /// <returns>Type map with swapped references of the original type map.</returns>
        public static ITypeMap Swap(this ITypeMap self)
        {
            return Swap(self, new Dictionary<ITypeMap, ITypeMap>());
        }

        private static ITypeMap Swap(ITypeMap self, Dictionary<ITypeMap, ITypeMap> swapped)
        {
            // Swap is recursive through each member's TypeMap; maps already being swapped are
            // reused so a type graph with cycles still finishes.
            if (swapped.TryGetValue(self, out var existing))
                return existing;

            var types = self.Types.Swap();
            var memberMaps = new List<ObjectMemberMap>();
            var nestedTypeMaps = new List<ITypeMap>();

            foreach (var i in self.MemberMaps)
            {
                var swappedMemberMap = new ObjectMemberMap
                {
                    SourceMember = i.DestinationMember,
                    DestinationMember = i.SourceMember,
                    Types = i.Types.Swap()
                };
                memberMaps.Add(swappedMemberMap);
                nestedTypeMaps.Add(i.TypeMap);
            }

            // TypeMap copies the member list, so it is built once the list is full; the nested
            // maps are swapped after it is registered, so a cycle comes back to it.
            var newInstance = new TypeMap(types, memberMaps);
            swapped.Add(self, newInstance);

            for (var k = 0; k < memberMaps.Count; k++)
                memberMaps[k].TypeMap = Swap(nestedTypeMaps[k], swapped);

            return newInstance;
        }

        /// <summary>
        /// Finds all destination member names for the specified source member name including nested objects member names.
        /// </summary>
        /// <param name="self">Type map.</param>
        /// <param name="sourceMemberName">Source member name.</param>
        /// <returns>Collection of destination member names.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="self"/> is null.</exception>
        public static IEnumerable<string> MapSourceMemberName(this ITypeMap self, string sourceMemberName)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));
            // Delegates to MapMemberName, so an unknown name throws ArgumentException rather than
            // returning empty.
            return self.MapMemberName(sourceMemberName);
        }

        /// <summary>
        /// Finds all source member names for the specified destination member name including nested objects member names.
        /// </summary>
        /// <param name="self">Type map.</param>
        /// <param name="destinationMemberName">Destination member name.</param>
        /// <returns>Collection of source member names.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="self"/> is null.</exception>
        /// <exception cref="ArgumentException">No mappings found for the specified member name.</exception>
        public static IEnumerable<string> MapDestinationMemberName(this ITypeMap self, string destinationMemberName)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));
            // Only direct members are matched; dotted nested paths are not walked here despite the
            // summary.
            var mappedMemberName = self.MemberMaps.Where(i => i.DestinationMember.Name == destinationMemberName).Select(i => i.SourceMember.Name).ToArray();

            if (mappedMemberName.Length == 0)
                throw new ArgumentException($"No mappings found for member '{destinationMemberName}'.", nameof(destinationMemberName));

            return mappedMemberName;
        }

        /// <summary>
        /// Finds all destination member names for the specified source member name including nested objects member names.
        /// </summary>
        /// <param name="self">Type map.</param>
        /// <param name="sourceMemberName">Source member name.</param>
        /// <returns>Collection of destination member names.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="self"/> is null.</exception>
        /// <exception cref="ArgumentException">No mappings found for the specified member name.</exception>
        public static IEnumerable<string> MapMemberName(this ITypeMap self, string sourceMemberName)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            // Example: maps from Name to FullName and Name to Title produce two destination names
            // for "Name".
            var mappedMemberName = self.MemberMaps.Where(i => i.SourceMember.Name == sourceMemberName).Select(i => i.DestinationMember.Name).ToArray();

            if (mappedMemberName.Length == 0)
                throw new ArgumentException($"No mappings found for member '{sourceMemberName}'.", nameof(sourceMemberName));

            return mappedMemberName;
        }
    }
}
