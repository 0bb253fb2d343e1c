/*
 * Organization query with multiple filters, sorting and pagination.
 */
using CyroRex.Expose.Net.Querying;

namespace CyroRex.Expose.Net.Organizations;

public sealed record OrganizationQueryDto : QueryWithMultiFilterAndSortAndPaginationDto<OrganizationFilterDto, OrganizationSortingProperty>;
