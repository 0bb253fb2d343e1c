/*
 * Keeps one shared member map for each source and destination member pair, so repeated type-map
 * construction reuses member maps built earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CyroRex.Data.Mapping
{
    internal static class ObjectMemberMapCache
    {
        private static readonly ICollection<IObjectMemberMap> memberMaps = new List<IObjectMemberMap>();
        private static readonly object memberMapsLock = new object();

        public static IObjectMemberMap GetOrAdd(MemberInfo sourceMember, MemberInfo destinationMember, Func<MemberInfo, MemberInfo, IObjectMemberMap> objectMemberMapFactory)
        {
            lock (memberMapsLock)
            {
                // The search is linear over every cached map; a miss calls the factory while the
                // lock is still held, so concurrent callers asking for the same pair get one
                // instance.
                var objectMemberMap = memberMaps.FirstOrDefault(i => i.SourceMember == sourceMember && i.DestinationMember == destinationMember);

                if (objectMemberMap == null)
                {
                    objectMemberMap = objectMemberMapFactory(sourceMember, destinationMember);
                    memberMaps.Add(objectMemberMap);
                }

                return objectMemberMap;
            }
        }
    }
}
