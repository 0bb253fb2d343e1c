/*
 * Maps Roles values to the names given by their RoleAttribute. The attribute is read by reflection
 * the first time a role is asked for and is kept in a static dictionary for later calls.
 * GetRoleNames applies the same lookup to each role in a sequence.
 */
using CyroRex.mPOS.Core.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.Helpers
{
    public static class RoleHelper
    {
        #region Fields

        private static readonly Dictionary<Roles, RoleAttribute> attributeCache = new Dictionary<Roles, RoleAttribute>();

        #endregion

        #region Methods

        public static String GetRoleName(Roles role)
        {
            RoleAttribute attr;
            if (attributeCache.TryGetValue(role, out attr)) return attr.Name;

            attr = CyroRex.Reflection.Helpers.ReflectionHelper.GetAttribute<RoleAttribute>(role);
            // A role without the attribute throws and is not cached, so each later call for that
            // role repeats the reflection lookup.
            if (attr is null)
            {
                throw new ArgumentException($"Role '{role}' is not decorated with attribute {nameof(RoleAttribute)}.", nameof(role));
            }

            attributeCache.Add(role, attr);
            return attr.Name;
        }

        public static String[] GetRoleNames(IEnumerable<Roles> roles)
        {
            if (roles is null) throw new ArgumentNullException(nameof(roles));

            return roles.Select(GetRoleName).ToArray();
        }

        #endregion
    }
}
