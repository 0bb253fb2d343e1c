using System;
using CyroRex.Common.Extensions;
using CyroRex.Portos.API.Core.Models;


namespace CyroRex.mPOS.API.Infrastructure.Services
{
    /// <summary>
    ///     API Factory class.
    /// </summary>
    public static class ApiKeyFactory
    {
        /// <summary>
        ///     Creates a new <see cref="ApiKey" />.
        /// </summary>
        /// <param name="clientId">
        ///     The client identifier.
        /// </param>
        /// <param name="context">
        ///     The <see cref="ApiKeyCreateUpdateContext" />.
        /// </param>
        /// <returns>A new <see cref="ApiKey" /> instance.</returns>
        public static ApiKey Create(string clientId, ApiKeyCreateUpdateContext context)
        {
            // The secret is built before the key, so a null context throws here and no ApiKey is
            // created.
            string clientSecret = DefaultApiKeyClientSecretProvider.Instance.CreateSecret(context);

            // Local time, not UTC. It matches the local-time timestamp used inside the secret
            // provider.
            DateTime createdAt = DateTime.Now;

            ApiKey apiKey = new ApiKey(clientId, clientSecret);
            apiKey.Update(context);
            // CreatedAt is set after Update so that any value Update writes there is overwritten.
            apiKey.CreatedAt = createdAt;
            return apiKey;
        }
    }
}
