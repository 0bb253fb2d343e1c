using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AutoMapper;
using AutoMapper.Internal;
using CyroRex.Reflection.Extensions;

namespace CyroRex.Data.Mapping.AutoMapper
{
    /// <summary>
    /// An <see cref="ITypeMap"/> read from an AutoMapper type map: one member map per mapped
    /// property whose source is a member.
    /// </summary>
    public class AutoMapperTypeMap : ITypeMap
    {
        public AutoMapperTypeMap(IConfigurationProvider configurationProvider, global::AutoMapper.TypeMap typeMap)
        {
            if (configurationProvider == null) throw new ArgumentNullException(nameof(configurationProvider));
            if (typeMap == null) throw new ArgumentNullException(nameof(typeMap));

            Types = new TypePair(typeMap.SourceType, typeMap.DestinationType);
            MemberMaps = typeMap.PropertyMaps
                .Where(i => !i.Ignored && i.SourceMember != null && i.DestinationMember != null)
                .Select(i => new AutoMapperObjectMemberMap(configurationProvider, i.SourceMember, i.DestinationMember))
                .ToList()
                .AsReadOnly();
        }

        public TypePair Types { get; }

        public IEnumerable<IObjectMemberMap> MemberMaps { get; }

        /// <summary>
        /// The map of the member types is looked up when first asked for, so that types that refer
        /// to each other don't recurse.
        /// </summary>
        private sealed class AutoMapperObjectMemberMap : IObjectMemberMap
        {
            private readonly Lazy<ITypeMap> typeMap;

            public AutoMapperObjectMemberMap(IConfigurationProvider configurationProvider, MemberInfo sourceMember, MemberInfo destinationMember)
            {
                SourceMember = sourceMember;
                DestinationMember = destinationMember;
                Types = new TypePair(sourceMember.GetUnderlyingType(), destinationMember.GetUnderlyingType());
                typeMap = new Lazy<ITypeMap>(() => FindTypeMap(configurationProvider, Types));
            }

            public MemberInfo SourceMember { get; }

            public MemberInfo DestinationMember { get; }

            public TypePair Types { get; }

            public ITypeMap TypeMap => typeMap.Value;

            private static ITypeMap FindTypeMap(IConfigurationProvider configurationProvider, TypePair types)
            {
                var found = configurationProvider.Internal().FindTypeMapFor(types.SourceType, types.DestinationType);
                if (found != null)
                    return new AutoMapperTypeMap(configurationProvider, found);

                // A member of the same type on both sides maps member by member.
                return types.SourceType == types.DestinationType ? new DefaultTypeMap(types.SourceType) : null;
            }
        }
    }
}
