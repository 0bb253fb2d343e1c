/*
 * Describes a chain of fields or properties reached from a root type, such as Address.City, and
 * reads its value from an object. The constructors turn the path into one value accessor per
 * member, in order from root to leaf, and derive a route string from them. TryGetValue walks the
 * accessors one by one and stops with the last member's type default when an intermediate object
 * is null; that default is computed once, on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using CyroRex.Common.Extensions;
using CyroRex.Reflection;
using CyroRex.Reflection.Extensions;
using CyroRex.Reflection.Helpers;

namespace CyroRex.NData
{
    internal class MemberPathInfo
    {
        /// <summary>
        /// One accessor per member, root first; an empty path fails during construction because
        /// GetSimpleMemberPath aggregates with no seed.
        /// </summary>
        private readonly IReadOnlyList<IMemberValueAccessor> accessors;
        private readonly Lazy<object> lazyDefaultValue;

        public MemberPathInfo(Type rootType, string route) : this(rootType, route, CreateAccessors(rootType, route))
        {
        }

        /// <summary>
        /// OriginalRoute keeps the route text as given, while Route is rebuilt from the accessors
        /// themselves.
        /// </summary>
        private MemberPathInfo(Type rootType, string route, IList<IMemberValueAccessor> accessors)
        {
            var accessorsList = accessors.ToList();

            RootType = rootType;
            OriginalRoute = route;
            Route = GetSimpleMemberPath(accessorsList);
            this.accessors = accessorsList;
            lazyDefaultValue = new Lazy<object>(CreateDefaultValue);
        }

        private static IList<IMemberValueAccessor> CreateAccessors(Type modelType, string memberPath)
        {
            return ReflectionHelper.GetMemberPath(modelType, memberPath, false)
                .Select(CreateAccessor)
                .ToList();
        }

        private static string CreateRoute(IList<IMemberValueAccessor> accessors)
        {
            if(accessors == null)
                throw new System.ArgumentNullException(nameof(accessors));

            string[] routeArray = accessors.Select(a => a.MemberInfo.Name).ToArray();
            return string.Join(".", routeArray);
        }

        public static MemberPathInfo Create<T, U>(Expression<Func<T, U>> memberExpression)
        {
            IEnumerable<MemberInfo> memberPath = ReflectionHelper.GetMemberPath(memberExpression);
            return Create(memberPath);
        }

        public static MemberPathInfo Create(Type type, string path)
        {
            IEnumerable<MemberInfo> memberPath = ReflectionHelper.GetMemberPath(type, path, false);
            return Create(memberPath);
        }

        public static MemberPathInfo Create(IEnumerable<MemberInfo> memberPath)
        {
            var accessors = memberPath.Select(CreateAccessor).ToList();
            string route = CreateRoute(accessors);

            // The root is the type that declares the first member, so for an inherited member it
            // is the base class; an empty member list makes First throw.
            Type rootType = accessors.First().MemberInfo.DeclaringType;
            return new MemberPathInfo(rootType, route, accessors);
        }
        
        public Type RootType { get; }

        public string OriginalRoute { get; }

        public string Route { get; }

        internal object DefaultValue
        {
            get
            {
                return lazyDefaultValue.Value;
            }
        }

        public MemberInfo LastMember
        {
            get
            {
                return this.accessors.Last().MemberInfo;
            }
        }

        public bool IsPath
        {
            get
            {
                // True for a chain of two or more members, false for a direct member.
                return this.accessors.Count > 1;
            }
        }

        public object GetValueOrDefault(object obj)
        {
            // Drops the success flag, so a null link and a real default value look the same to the
            // caller.
            TryGetValue(obj, out object value);
            return value;
        }

        public bool TryGetValue(object obj, out object value)
        {
            // For Address.City on an object whose Address is null, the first step yields null, the
            // second iteration sees it and returns false with City's default. A null from the last
            // step is returned as success, since the loop ends before checking it.
            foreach(IMemberValueAccessor accessor in accessors)
            {
                if(obj == null)
                {
                    value = DefaultValue;
                    return false;
                }

                obj = accessor.GetValue(obj);
            }

            value = obj;
            return true;
        }

        private static IMemberValueAccessor CreateAccessor(MemberInfo memberInfo)
        {
            switch(memberInfo.MemberType)
            {
                case MemberTypes.Field:
                    return MemberHelper.CreateValueAccessor((FieldInfo)memberInfo);

                case MemberTypes.Property:
                    return MemberHelper.CreateValueAccessor((PropertyInfo)memberInfo);
            }

            // Only fields and properties can form a path; any other member kind ends here.
            throw new NotSupportedException();
        }

        private object CreateDefaultValue()
        {
            return LastMember.GetUnderlyingType().GetDefaultValue();
        }
        
        private static string GetSimpleMemberPath(IReadOnlyList<IMemberValueAccessor> accessors)
        {
            // Steps declared on Nullable<T> are dropped, so a path BirthDate.Value on a DateTime?
            // member becomes BirthDate.
            var path = accessors
                .Where(accessor => !accessor.MemberInfo.DeclaringType.IsNullable())
                .Select(accessor => accessor.Name)
                .Aggregate((i, j) => string.Join(".", i, j));
            return path;
        }
    }
}
