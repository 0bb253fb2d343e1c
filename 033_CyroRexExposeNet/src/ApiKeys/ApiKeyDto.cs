/*
 * Carries an API key pair with its permission names, owning user id, optional note and init-only
 * name, on top of Guid-keyed full-audited fields.
 */
using System;
using System.Collections.Immutable;
using CyroRex.Solari.Application.Dtos;
using CyroRex.Solari.Domain.Entities.Auditing;

namespace CyroRex.Expose.Net.ApiKeys;

public sealed class ApiKeyDto : FullAuditedAggregateRootDto<Guid>
{
    public string PublicKey { get; set; } = null!;

    public string PrivateKey { get; set; } = null!;

    public IImmutableSet<string> Permissions { get; set; } = null!;

    public string Name { get; init; } = null!;

    public string? Note { get; set; }

    public Guid UserId { get; set; }
}
