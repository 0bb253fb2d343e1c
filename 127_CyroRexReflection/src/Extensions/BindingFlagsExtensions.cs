/*
 * Removes binding flags from a value only when all of their bits are already set.
 */
using System.Reflection;

namespace CyroRex.Reflection.Extensions
{
    public static class BindingFlagsExtensions
    {
        public static BindingFlags RemoveFlag(this BindingFlags bindingAttr, BindingFlags flag)
        {
            return ((bindingAttr & flag) == flag) ? (bindingAttr ^ flag) : bindingAttr;
        }
    }
}
