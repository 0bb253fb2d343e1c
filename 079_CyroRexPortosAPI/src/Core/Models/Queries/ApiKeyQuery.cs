using CyroRex.Data.Querying;
using CyroRex.NData;

namespace CyroRex.Portos.API.Core.Models.Queries
{
    /// <summary>
    /// Specifies the ApiKey query options.
    /// </summary>
    /// <seealso cref="CyroRex.NData.QueryOptions{CyroRex.Portos.API.Core.Models.Queries.ApiKeyQueryFilter, CyroRex.Portos.API.Core.Models.ApiKey}" />
    public class ApiKeyQuery : CyroRex.NData.QueryOptions<ApiKeyQueryFilter, ApiKey>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApiKeyQuery" /> class.
        /// </summary>
        public ApiKeyQuery() : this(new SortOptions<ApiKey>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiKeyQuery"/> class.
        /// </summary>
        /// <param name="sort">The sort.</param>
        public ApiKeyQuery(ISortOptions sort) : base(sort)
        {
            // The default filter uses the no-op operation provider, whatever sort options are
            // passed in.
            Filter = new ApiKeyQueryFilter();
        }
    }
}
