/*
 * Optional user id that, when set, API key inputs must match.
 */
using System;
using CyroRex.Settings;

namespace CyroRex.Expose.Net.Licensing.ApiKeys;

public sealed class CreateUpdateApiKeyDtoValidatorOptions
{
    public Optional<System.Guid> UserId { get; init; }
}
