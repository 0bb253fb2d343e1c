using System;
using AutoMapper;
using CyroRex.Data.Mapping.AutoMapper.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Portos.API.Core.DTOs.Queries;

namespace CyroRex.Portos.API.Core.Extensions
{
    /// <summary>
    /// Maps include paths named on the DTO to member paths on the model through the AutoMapper type
    /// map.
    /// </summary>
    public static class IncludeOptionsDtoExtensions
    {
        /// <summary>
        /// Converts the include options to a model.
        /// </summary>
        /// <typeparam name="TDtoModel">The type of the dto model.</typeparam>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="self">The include options dto.</param>
        /// <param name="mapper">The mapper.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        /// self
        /// or
        /// mapper
        /// </exception>
        public static IncludeOptions ToModel<TDtoModel, TModel>(this IncludeOptionsDto self, IMapper mapper)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));
            if (mapper == null) throw new ArgumentNullException(nameof(mapper));

            var includeOptions = new IncludeOptions<TModel>();

            // An empty DTO skips the type-map lookup, so no map between the two types is needed.
            if (self.Count > 0)
            {
                var typeMap = mapper.GetTypeMap(typeof(TDtoModel), typeof(TModel));

                foreach (var includeOption in self)
                {
                    // One DTO member can map to several model paths. Each path becomes its own
                    // include.
                    var includedMemberPaths = mapper.MapMemberPath(typeMap, includeOption.MemberName);

                    foreach (var memberPath in includedMemberPaths)
                    {
                        var memberInclude = new IncludeOption(typeof(TModel), memberPath);
                        includeOptions.Add(memberInclude);
                    }
                }
            }

            return includeOptions;
        }
    }
}
