using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using AutoMapper.Internal;
using CyroRex.Data.Mapping.Extensions;

namespace CyroRex.Data.Mapping.AutoMapper.Extensions
{
    /// <summary>
    /// Maps member paths (e.g. "Customer.Name") through the type maps of an AutoMapper mapper.
    /// </summary>
    public static class IMapperExtensions
    {
        /// <exception cref="InvalidOperationException">No map is configured for the types.</exception>
        public static ITypeMap GetTypeMap(this IMapper mapper, Type sourceType, Type destinationType)
        {
            if (mapper == null) throw new ArgumentNullException(nameof(mapper));
            if (sourceType == null) throw new ArgumentNullException(nameof(sourceType));
            if (destinationType == null) throw new ArgumentNullException(nameof(destinationType));

            // A null result from FindTypeMapFor becomes InvalidOperationException, so callers
            // never get a null map.
            var typeMap = mapper.ConfigurationProvider.Internal().FindTypeMapFor(sourceType, destinationType)
                ?? throw new InvalidOperationException($"Type map not found for {sourceType} -> {destinationType}.");

            return new AutoMapperTypeMap(mapper.ConfigurationProvider, typeMap);
        }

        /// <summary>
        /// Gives the paths a member path maps to, segment by segment; with <paramref name="reverse"/>
        /// a destination path is mapped back to source paths.
        /// </summary>
        /// <exception cref="ArgumentException">A segment of the path has no mapping.</exception>
        public static IEnumerable<string> MapMemberPath(this IMapper mapper, ITypeMap typeMap, string memberPath, bool reverse = false)
        {
            if (mapper == null) throw new ArgumentNullException(nameof(mapper));
            if (typeMap == null) throw new ArgumentNullException(nameof(typeMap));
            if (string.IsNullOrEmpty(memberPath)) throw new ArgumentException("Value can not be empty.", nameof(memberPath));

            var direction = reverse ? MapMemberPathDirection.DestinationToSource : MapMemberPathDirection.SourceToDestination;

            // ToList runs the lazy recursion here, so a segment without a mapping throws at this
            // call, not when the caller enumerates. "Customer.Name" becomes the segments
            // ["Customer", "Name"].
            return MapMemberPath(typeMap, memberPath.Split('.'), 0, direction).ToList();
        }

        private static IEnumerable<string> MapMemberPath(ITypeMap typeMap, string[] segments, int index, MapMemberPathDirection direction)
        {
            // One segment can map to several members and each is followed, so results multiply:
            // two maps for "Customer", each with one for "Name", give two paths.
            var memberMaps = typeMap.GetMemberMaps(segments[index], direction).ToList();
            if (memberMaps.Count == 0)
                throw new ArgumentException($"No mappings found for member '{segments[index]}' in {typeMap.ToString(direction)}.");

            foreach (var memberMap in memberMaps)
            {
                var name = memberMap.GetMemberName(direction);

                // Last segment: the mapped name ends the path and no nested type map is needed.
                if (index == segments.Length - 1)
                {
                    yield return name;
                    continue;
                }

                // A segment before the last needs a nested type map to resolve the rest of the
                // path.
                var nestedTypeMap = memberMap.TypeMap
                    ?? throw new ArgumentException($"No type map found for member '{segments[index]}' in {typeMap.ToString(direction)}.");

                foreach (var nested in MapMemberPath(nestedTypeMap, segments, index + 1, direction))
                {
                    yield return name + "." + nested;
                }
            }
        }
    }
}
