using MongoDB.Driver;
using CyroRex.Data.Mapping;
using CyroRex.Data.Querying;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace CyroRex.Data.MongoDB.Extensions
{
    public static class IQueryOptionsExtensions
    {
        /// <summary>
        /// Maps sort options to new type of query options that is compatible with <see cref="IMongoCollection{TDocument}"/>
        /// of <typeparamref name="TDocument"/>. 
        /// Member paths are converted using given <see cref="ITypeMap"/>.
        /// </summary>
        public static SortOptions<TDocument> Map<TDocument>(
            this ISortOptions opts,
            ITypePairMappingProvider mappingProvider)
        {
            if (opts == null)
            {
                throw new ArgumentNullException(nameof(opts));
            }

            // The provider's source type must equal the options' model type exactly; a derived
            // type is rejected.
            if (mappingProvider.Types.SourceType != opts.ModelType)
            {
                throw new ArgumentException(
                    $"Type map is not applicable for given sort options model type.", nameof(mappingProvider));
            }

            var options = new Collection<ISortOption>();
            foreach (var option in opts)
            {
                // One model member can map to several document members, and each gets its own sort
                // option with the original order. Example: "Name" mapped to "first" and "last"
                // gives two ascending options, first then last. A member that maps to nothing is
                // dropped.
                var documentMemberNames = mappingProvider.MapMemberName(option.MemberName, false);
                foreach (var documentMemberName in documentMemberNames)
                {
                    var newOption = new SortOption(typeof(TDocument), documentMemberName, option.Order);
                    options.Add(newOption);
                }
            }

            return new SortOptions<TDocument>(options);
        }

        /// <summary>
        /// Maps include options to new type of query options that is compatible with <see cref="IMongoCollection{TDocument}"/>
        /// of <typeparamref name="TDocument"/>. 
        /// Member paths are converted using given <see cref="ITypeMap"/>.
        /// </summary>
        public static IncludeOptions<TDocument> Map<TDocument>(
            this IIncludeOptions opts,
            ITypePairMappingProvider mappingProvider)
        {
            // The same exact-type rule applies as for sort options.
            if (mappingProvider.Types.SourceType != opts.ModelType)
            {
                throw new ArgumentException(
                    $"Type map is not applicable for given include options model type.", nameof(mappingProvider));
            }

            var options = new Collection<IncludeOption>();
            foreach (var option in opts)
            {
                // Each mapped document member becomes its own include option; members that map to
                // nothing are left out.
                var documentMemberNames = mappingProvider.MapMemberName(option.MemberName, false);
                foreach (var documentMemberName in documentMemberNames)
                {
                    var newOption = new IncludeOption(typeof(TDocument), documentMemberName);
                    options.Add(newOption);
                }
            }

            return new IncludeOptions<TDocument>(options);
        }
    }
}
