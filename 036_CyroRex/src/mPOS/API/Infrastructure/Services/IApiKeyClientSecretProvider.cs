/*
 * Produces an API key client secret from a create-or-update context.
 */
using CyroRex.Portos.API.Core.Models;

namespace CyroRex.mPOS.API.Infrastructure.Services
{
    public interface IApiKeyClientSecretProvider
    {
        string CreateSecret(ApiKeyCreateUpdateContext context);
    }
}
