/*
 * API key query combining that filter, API key sort properties and pagination.
 */
using CyroRex.Expose.Net.Querying;

namespace CyroRex.Expose.Net.ApiKeys
{
    public sealed record ApiKeyQueryDto : QueryWithFilterAndSortAndPaginationDto<ApiKeyFilterDto, ApiKeySortingProperty>
    {
    }
}
