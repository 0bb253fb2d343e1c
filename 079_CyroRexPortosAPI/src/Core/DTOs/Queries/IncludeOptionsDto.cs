using System.Collections.Generic;
using System.Linq;
using CyroRex.Data.Querying;

namespace CyroRex.Portos.API.Core.DTOs.Queries
{
    /// <summary>
    /// Specifies an include options dto.
    /// </summary>
    /// <seealso cref="System.Collections.Generic.List{CyroRex.Portos.API.Core.DTOs.Queries.IncludeOptionDto}" />
    public class IncludeOptionsDto : List<IncludeOptionDto>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IncludeOptionsDto"/> class.
        /// </summary>
        public IncludeOptionsDto()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IncludeOptionsDto"/> class.
        /// </summary>
        /// <param name="items">The items.</param>
        public IncludeOptionsDto(IEnumerable<IncludeOptionDto> items) : base(items)
        {
        }

        /// <summary>
        /// Converts the include options to a model.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <returns></returns>
        public IncludeOptions ToModel<TModel>()
        {
            // Evaluated lazily. The items are turned into options when IncludeOptions enumerates
            // them.
            var includeOptions = this
                .Select(opt => opt.ToModel<TModel>());

            return new IncludeOptions(typeof(TModel), includeOptions);
        }
    }
}
