/*
 * Input for creating or updating an API key, checked by CreateUpdateApiKeyDtoValidator.
 */
using System;

namespace CyroRex.Expose.Net.Licensing.ApiKeys;

public sealed class CreateUpdateApiKeyDto
{
    public string Name { get; init; } = string.Empty;
    
    public string? Note { get; init; }

    public Guid UserId { get; init; }
}
