/*
 * Derives an API key client id from a create-or-update context.
 */
using CyroRex.Portos.API.Core.Models;

namespace CyroRex.mPOS.API.Infrastructure.Services
{
    public interface IApiKeyClientIdGenerator
    {
        string GenerateId(ApiKeyCreateUpdateContext context);
    }
}
