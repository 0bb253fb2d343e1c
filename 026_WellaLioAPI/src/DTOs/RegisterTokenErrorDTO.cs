using JsonSubTypes;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

/// <summary>
/// Last error of a token; GarleLiaErrorCode is null for non-garleLia failures.
/// </summary>
public sealed class RegisterTokenErrorDTO
{
    public string Message { get; set; }
    public int? GarleLiaErrorCode { get; set; }
}
