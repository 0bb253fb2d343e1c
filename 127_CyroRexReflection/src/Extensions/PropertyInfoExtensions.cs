/*
 * Extensions that report whether a property's accessors are public.
 */
using System.Reflection;

namespace CyroRex.Reflection.Extensions
{
    public static class PropertyInfoExtensions
    {
        public static bool HasPublicGetMethod(this PropertyInfo self)
        {
            // With nonPublic: true the getter is returned even when it is not public, so IsPublic
            // decides the result. A property with no getter gives null, which compares unequal to
            // true and so returns false.
            return self.GetGetMethod(nonPublic: true)?.IsPublic == true;
        }

        public static bool HasPublicSetMethod(this PropertyInfo self)
        {
            return self.GetSetMethod(nonPublic: true)?.IsPublic == true;
        }

        public static bool HasPublicGetSetMethods(this PropertyInfo self)
        {
            return HasPublicGetMethod(self) && HasPublicSetMethod(self);
        }
    }
}
