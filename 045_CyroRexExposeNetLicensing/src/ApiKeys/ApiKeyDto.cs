/*
 * Carries an API key's public and private key strings, display name, optional note and owning user
 * id, plus the audit fields from its base type.
 */
using System;
using CyroRex.Solari.Application.Dtos;

namespace CyroRex.Expose.Net.Licensing.ApiKeys;

public sealed class ApiKeyDto : FullAuditedAggregateRootDto<Guid>
{
    public string PublicKey { get; set; }

    public string PrivateKey { get; set; }

    public string Name { get; set; }

    public string? Note { get; set; }
    
    public Guid UserId { get; set; }
}
