using AutoMapper;
using CyroRex.Data.Mapping.AutoMapper.Extensions;
using CyroRex.Data.Querying;
using System;
using System.Collections.Generic;

namespace CyroRex.Data.Mapping.Extensions
{
    /// <summary>
    /// Defines <see cref="ISortOptions"/> extension methods.
    /// </summary>
    public static class ISortOptionsExtensions
    {
        /// <summary>
        /// Maps an instance of <see cref="ISortOptions"/> which contains source member paths to an instance which contains destination member paths.
        /// </summary>
        /// <typeparam name="TTo">Destination model.</typeparam>
        /// <param name="self">Sort options.</param>
        /// <param name="mapper">Mapper.</param>
        /// <returns>A sort options instance which contains destination member paths.</returns>
        public static ISortOptions Map<TTo>(this ISortOptions self, IMapper mapper)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));
            if (mapper == null) throw new ArgumentNullException(nameof(mapper));

            var typeMap = mapper.GetTypeMap(self.ModelType, typeof(TTo));
            var mappedItems = new List<ISortOption>();

            foreach (var item in self)
            {
                // Every destination path produced inherits the source item's sort order.
                var newMemberPaths = mapper.MapMemberPath(typeMap, item.MemberName);

                foreach (var newMemberPath in newMemberPaths)
                {
                    var mappedOption = new SortOption(typeof(TTo), newMemberPath, item.Order);
                    mappedItems.Add(mappedOption);
                }
            }
            // Duplicates are dropped by Add, so the first occurrence keeps its position and order.
            var mapped = new SortOptions(typeof(TTo), mappedItems);

            return mapped;
        }
    }
}
