using AutoMapper;
using CyroRex.Data.Mapping.AutoMapper.Extensions;
using CyroRex.Data.Querying;
using System;
using System.Collections.Generic;

namespace CyroRex.Data.Mapping.Extensions
{
    /// <summary>
    /// Defines <see cref="IIncludeOptions"/> extension methods.
    /// </summary>
    public static class IIncludeOptionsExtensions
    {
        /// <summary>
        /// Maps an instance of <see cref="IIncludeOptions"/> which contains source member paths to an instance which contains destination member paths.
        /// </summary>
        /// <typeparam name="TTo">Destination model.</typeparam>
        /// <param name="self">Include options.</param>
        /// <param name="mapper">Mapper.</param>
        /// <returns>An include options instance which contains destination member paths.</returns>
        public static IIncludeOptions Map<TTo>(this IIncludeOptions self, IMapper mapper)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));
            if (mapper == null) throw new ArgumentNullException(nameof(mapper));

            // The type map comes from the mapper configuration for the source model to TTo.
            var typeMap = mapper.GetTypeMap(self.ModelType, typeof(TTo));
            var mappedItems = new List<IIncludeOption>();

            foreach (var item in self)
            {
                // One source path can yield several destination paths, and each becomes its own
                // include.
                var newMemberPaths = mapper.MapMemberPath(typeMap, item.MemberName);

                foreach (var newMemberPath in newMemberPaths)
                {
                    var mappedOption = new IncludeOption(typeof(TTo), newMemberPath);
                    mappedItems.Add(mappedOption);
                }
            }
            // The constructor skips duplicates, so two source paths mapping to the same
            // destination collapse into one.
            var mapped = new IncludeOptions(typeof(TTo), mappedItems);

            return mapped;
        }
    }
}
