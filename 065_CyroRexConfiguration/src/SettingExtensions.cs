/*
 * Unwraps settings of nullable structs, acting only when the setting is set and its value is not
 * null.
 */
using System;

namespace CyroRex.Configuration
{
    public static class SettingExtensions
    {
        /// <summary>
        /// An unset setting and a setting set to null both return false, with value left at
        /// default.
        /// </summary>
        public static bool IsSetAndHasValue<T>(this Setting<T?> self, out T value) where T : struct
        {
            if (self.IsSet)
            {
                if (self.Value is { } val)
                {
                    value = val;
                    return true;
                }
            }

            value = default;
            return false;
        }

        /// <summary>
        /// When the setting is unset or set to null, handler is not invoked.
        /// </summary>
        public static void IfIsSetAndHasValue<T>(this Setting<T?> self, Action<T> handler) where T : struct
        {
            if (self.IsSetAndHasValue(out T val))
            {
                handler.Invoke(val);
            }
        }
    }
}
