using System;
using System.Security.Cryptography;
using System.Text;
using CyroRex.Common.Extensions;
using CyroRex.Portos.API.Core.Models;


namespace CyroRex.mPOS.API.Infrastructure.Services
{
    /// <summary>
    ///     Default implementation of <see cref="IApiKeyClientSecretProvider" />.
    /// </summary>
    public sealed class DefaultApiKeyClientSecretProvider : IApiKeyClientSecretProvider
    {
        #region Static Properties

        /// <summary>
        ///     Gets the default instance of <see cref="DefaultApiKeyClientSecretProvider" /> class.
        /// </summary>
        public static IApiKeyClientSecretProvider Instance { get; } = new DefaultApiKeyClientSecretProvider();

        #endregion

        #region Instance Methods

        /// <summary>
        ///     Creates a new client secret pair with specified <paramref name="context" />.
        /// </summary>
        /// <param name="context">
        ///     The <see cref="ApiKeyCreateUpdateContext" />.
        /// </param>
        /// <returns>The hexadecimal representation of the generated secret.</returns>
        public string CreateSecret(ApiKeyCreateUpdateContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // A new hash object is created and disposed on every call, so concurrent callers share
            // no hash state.
            using (SHA256 hash = new SHA256Managed())
            {
                // The idea behind using GUID is to provide a total unknown value by outside. It will also be used as salt without revealing it plain.
                string uid = Guid.NewGuid().ToString("N");

                // The timestamp will make the key unique through time
                long timestamp = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

                // Contains information about the environment
                string text = "{0}:{1}:{2}:{3}:{4}".FormatWith(context.Name, context.UserName, context.DeviceName,
                    timestamp, uid);

                // The text to be hashed
                byte[] textBytes = Encoding.UTF8.GetBytes(text);

                // Compute the hash and return it in hexadecimal format
                return hash.ComputeHash(textBytes).ToHexString(lowercase: false);
            }
        }

        #endregion
    }
}
