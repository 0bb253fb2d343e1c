using System;
using System.Collections.Generic;
using System.Reflection;

namespace CyroRex.Data.Mapping
{
    /// <summary>
    /// How the members of a source type map to the members of a destination type.
    /// </summary>
    public interface ITypeMap
    {
        TypePair Types { get; }

        IEnumerable<IObjectMemberMap> MemberMaps { get; }
    }

    /// <summary>
    /// One source member mapped to one destination member, with the map of their types.
    /// </summary>
    public interface IObjectMemberMap
    {
        MemberInfo SourceMember { get; }

        MemberInfo DestinationMember { get; }

        ITypeMap TypeMap { get; }

        TypePair Types { get; }
    }

    /// <summary>
    /// Which way a member path is mapped.
    /// </summary>
    public enum MapMemberPathDirection
    {
        SourceToDestination,
        DestinationToSource
    }

    /// <summary>
    /// A source type and a destination type.
    /// </summary>
    public readonly struct TypePair : IEquatable<TypePair>
    {
        public TypePair(Type sourceType, Type destinationType)
        {
            SourceType = sourceType;
            DestinationType = destinationType;
        }

        public Type SourceType { get; }

        public Type DestinationType { get; }

        public TypePair Swap() => new TypePair(DestinationType, SourceType);

        public bool Equals(TypePair other) => SourceType == other.SourceType && DestinationType == other.DestinationType;

        public override bool Equals(object obj) => obj is TypePair other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(SourceType, DestinationType);

        public static bool operator ==(TypePair left, TypePair right) => left.Equals(right);

        public static bool operator !=(TypePair left, TypePair right) => !left.Equals(right);

        public override string ToString() => $"{SourceType} -> {DestinationType}";
    }
}
