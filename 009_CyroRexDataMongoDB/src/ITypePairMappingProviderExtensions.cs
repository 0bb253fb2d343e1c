/*
 * Extension methods that pass member paths to the provider's MapMemberName, forwarding the reverse
 * flag unchanged. For a batch of paths, every mapped name is flattened into one array. For a
 * single path, exactly one name is required.
 */
using System;
using System.Linq;

namespace CyroRex.Data.MongoDB
{
    public static class ITypePairMappingProviderExtensions
    {
        public static string[] MapMemberNames<TModel, TDtoModel>(
            this ITypePairMappingProvider<TModel, TDtoModel> self,
            string[] memberPaths,
            bool reverse = false)
            where TModel : class
            where TDtoModel : class
        {
            if (memberPaths == null) { throw new ArgumentNullException(nameof(memberPaths)); }

            // Each path may map to any number of names, and SelectMany joins them in input order,
            // so two paths mapping to one and two names give three entries.
            return
                memberPaths
                .SelectMany(memberPath => self.MapMemberName(memberPath, reverse))
                .ToArray();
        }

        internal static string MapToSingleMemberName<TModel, TDtoModel>(
            this ITypePairMappingProvider<TModel, TDtoModel> self,
            string memberPath,
            bool reverse = false)
            where TModel : class
            where TDtoModel : class
        {
            // The mapping is materialized once, so the ambiguity check and Single read the same
            // result.
            string[] mapped = self.MapMemberName(memberPath, reverse).ToArray();

            if (mapped.Length > 1)
            {
                throw new InvalidOperationException("Member mapping ambiguity.");
            }

            // Only zero or one element reaches here, and an empty mapping also throws
            // InvalidOperationException from Single.
            return mapped.Single();
        }
    }
}
