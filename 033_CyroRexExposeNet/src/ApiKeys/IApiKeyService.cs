/*
 * Contract for API key operations: a filtered, sorted and paginated listing, then lookup, create,
 * update and delete by id, with the single-key operations returning ApiKeyDto.
 */
using CyroRex.Expose.Net.Querying;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Expose.Net.ApiKeys;

public interface IApiKeyService
{
    Task<QueryResultDto<ApiKeyDto>> GetAllAsync(ApiKeyQueryDto queryDto, CancellationToken cancellationToken = default);

	Task<ApiKeyDto> FindByIdAsync(Guid id, CancellationToken cancellationToken = default);

	Task<ApiKeyDto> CreateAsync(CreateApiKeyDto apiKeyDto, CancellationToken cancellationToken = default);

	/// <summary>
	/// The update payload carries a concurrency stamp alongside the id.
	/// </summary>
	Task<ApiKeyDto> UpdateAsync(Guid id, UpdateApiKeyDto apiKeyDto, CancellationToken cancellationToken = default);

	Task<ApiKeyDto> DeleteByIdAsync(Guid id, CancellationToken cancellationToken = default);
}
