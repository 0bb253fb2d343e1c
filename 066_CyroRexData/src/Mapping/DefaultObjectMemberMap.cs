using CyroRex.Reflection.Extensions;
using System;
using System.Reflection;

namespace CyroRex.Data.Mapping
{
    /// <summary>
    /// Default implementation of <see cref="IObjectMemberMap"/>.
    /// </summary>
    public sealed class DefaultObjectMemberMap : IObjectMemberMap
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultObjectMemberMap"/> class.
        /// </summary>
        /// <param name="sourceMember">The source member.</param>
        /// <param name="destinationMember">The destination member.</param>
        /// <exception cref="ArgumentNullException"><paramref name="sourceMember"/> or <paramref name="destinationMember"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="sourceMember"/> and <paramref name="destinationMember"/> underlying types are different.</exception>
        public DefaultObjectMemberMap(MemberInfo sourceMember, MemberInfo destinationMember)
        {
            if (sourceMember == null) throw new ArgumentNullException(nameof(sourceMember));
            if (destinationMember == null) throw new ArgumentNullException(nameof(destinationMember));

            // Both members must resolve to a single underlying type, because the nested type map
            // is built from it.
            var sourceMemberType = sourceMember.GetUnderlyingType();
            var destinationMemberType = destinationMember.GetUnderlyingType();

            // Only identical types are mapped, so the nested map is always a self-map of that
            // type.
            if (destinationMemberType != sourceMemberType)
                throw new ArgumentException("Destination member type must be the same as source member type.",
                    nameof(destinationMember));
            // Builds the nested map for the member's type; for a type that refers to itself this
            // constructor recurses into the same members again.
            TypeMap = new DefaultTypeMap(sourceMemberType);
            Types = new TypePair(sourceMemberType, destinationMemberType);

            SourceMember = sourceMember;
            DestinationMember = destinationMember;
        }

        /// <summary>
        /// Gets nested object type map.
        /// </summary>
        public ITypeMap TypeMap { get; }

        /// <summary>
        /// Gets source and destination types.
        /// </summary>
        public TypePair Types { get; }

        /// <summary>
        /// Gets source member info.
        /// </summary>
        public MemberInfo SourceMember { get; }

        /// <summary>
        /// Gets destination member info.
        /// </summary>
        public MemberInfo DestinationMember { get; }
    }
}
