using CyroRex.Reflection.Extensions;
using System;
using System.Reflection;

namespace CyroRex.Data.Mapping.Extensions
{
    /// <summary>
    /// Defines <see cref="IObjectMemberMap"/> extension methods.
    /// </summary>
    public static class IObjectMemberMapExtensions
    {
        /// <summary>
        /// Creates a type pair instance from source and destination members.
        /// </summary>
        /// <param name="self">Source and destination members map.</param>
        /// <returns>Instance of <see cref="TypePair" />.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="self" /> is null.</exception>
        public static TypePair GetTypePair(this IObjectMemberMap self)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            // This reads the member types directly instead of returning the stored Types value.
            var sourceType = self.SourceMember.GetUnderlyingType();
            var destinationType = self.DestinationMember.GetUnderlyingType();
            var types = new TypePair(sourceType, destinationType);
            return types;
        }
    }

    /// <summary>
    /// Setters are internal so that Swap can fill in a reversed copy.
    /// </summary>
    internal class ObjectMemberMap : IObjectMemberMap
    {
        public MemberInfo DestinationMember
        {
            get;
            internal set;
        }

        public MemberInfo SourceMember
        {
            get;
            internal set;
        }

        public ITypeMap TypeMap
        {
            get;
            internal set;
        }

        public TypePair Types
        {
            get;
            internal set;
        }
    }
}
