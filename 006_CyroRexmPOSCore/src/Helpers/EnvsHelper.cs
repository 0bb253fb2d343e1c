/*
 * Converts Envs values to and from their member names. A flags value is split into its set flags
 * and each is named. A name is found by a linear scan over all members that compares ToString
 * output exactly.
 */
using System;
using System.Linq;
using CyroRex.Common.Helpers;

namespace CyroRex.mPOS.Core.Helpers
{
    public static class EnvsHelper
    {
        public static string[] GetEnvNames(Envs envs)
        {
            return EnumHelper.GetFlags(envs).Cast<Envs>().Select(i => i.ToString()).ToArray();
        }

        /// <summary>
        /// Null or empty input throws, but a name that matches no member returns default(Envs)
        /// instead of throwing.
        /// </summary>
        public static Envs GetEnvironmentOrDefault(string environmentName)
        {
            if (string.IsNullOrEmpty(environmentName))
            {
                throw new ArgumentNullException(nameof(environmentName));
            }

            foreach (Envs item in EnumHelper.GetValues<Envs>())
            {
                if (item.ToString() == environmentName)
                {
                    return item;
                }
            }

            return default;
        }

        /// <summary>
        /// Uses the same exact, case-sensitive scan, but null or empty input simply reports false.
        /// </summary>
        public static bool IsEnvironmentNameKnown(string environmentName)
        {
            if (string.IsNullOrEmpty(environmentName))
            {
                return false;
            }

            foreach (Envs item in EnumHelper.GetValues<Envs>())
            {
                if (item.ToString() == environmentName)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
