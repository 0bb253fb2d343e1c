/*
 * Contract for listing, finding, creating, saving and deleting API keys, taking
 * CreateUpdateApiKeyDto input and returning ApiKeyDto results.
 */
using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Expose.Net.Licensing.BllResults;

namespace CyroRex.Expose.Net.Licensing.ApiKeys;

public interface IApiKeyService
{
    Task<IImmutableList<ApiKeyDto>> GetAllAsync(bool includeDetails = true, CancellationToken cancellationToken = default);
    
    Task<ApiKeyDto> FindAsync(Guid id, bool includeDetails = true, CancellationToken cancellationToken = default);

    Task<ApiKeyDto> CreateAsync(CreateUpdateApiKeyDto createUpdateApiKeyDto, CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes the target id separately from the input and wraps the outcome in SaveResult, while
    /// CreateAsync returns the DTO directly.
    /// </summary>
    Task<SaveResult<ApiKeyDto>> SaveAsync(Guid id, CreateUpdateApiKeyDto updateApiKeyDto, CancellationToken cancellationToken = default);
    
    Task<ApiKeyDto> DeleteByIdAsync(Guid id, CancellationToken cancellationToken = default);
}
