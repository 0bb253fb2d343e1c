/*
 * Wraps a type pair and a member-map list as a read-only type map, and rejects a null member list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyroRex.Reflection.Extensions;

namespace CyroRex.Data.Mapping.Extensions
{
    internal class TypeMap : ITypeMap
    {
        public TypeMap(TypePair types, IEnumerable<IObjectMemberMap> memberMaps)
        {
            if (memberMaps == null) throw new ArgumentNullException(nameof(memberMaps));

            Types = types;
            // ToList copies the sequence, so later additions to the caller's list are not seen,
            // though the member-map objects themselves are shared.
            MemberMaps = new ReadOnlyCollection<IObjectMemberMap>(memberMaps.ToList());
        }

        public TypePair Types
        {
            get;
        }

        public IEnumerable<IObjectMemberMap> MemberMaps
        {
            get;
        }
    }
}
