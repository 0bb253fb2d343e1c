using System;
using System.Linq;
using AutoMapper;
using CyroRex.Data.Mapping.AutoMapper.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Portos.API.Core.DTOs.Queries;

namespace CyroRex.Portos.API.Core.Extensions
{
    /// <summary>
    /// Maps DTO sort member names to model member paths and keeps each option's sort order.
    /// </summary>
    public static class SortOptionsDtoExtensions
    {
        /// <summary>
        /// Converts the sort options to a model.
        /// </summary>
        /// <typeparam name="TDtoModel">The type of the dto model.</typeparam>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="self">The sort options dto.</param>
        /// <param name="mapper">The mapper.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        /// self
        /// or 
        /// mapper
        /// </exception>
        public static SortOptions ToModel<TDtoModel, TModel>(this SortOptionsDto self, IMapper mapper)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));
            if (mapper == null) throw new ArgumentNullException(nameof(mapper));

            var sortOptions = new SortOptions<TModel>();

            // An empty DTO returns empty sort options without needing a type map.
            if (self.Count > 0)
            {
                var typeMap = mapper.GetTypeMap(typeof(TDtoModel), typeof(TModel));

                foreach (var sortOption in self)
                {
                    // Options are added in DTO order. When one member maps to several paths, all
                    // of them are sorted in the same direction and in the order returned.
                    var sortedMemberPaths = mapper.MapMemberPath(typeMap, sortOption.MemberName);

                    foreach (var memberPath in sortedMemberPaths)
                    {
                        var memberSort = new SortOption(typeof(TModel), memberPath, sortOption.Order);
                        sortOptions.Add(memberSort);
                    }
                }
            }

            return sortOptions;
        }
    }
}
