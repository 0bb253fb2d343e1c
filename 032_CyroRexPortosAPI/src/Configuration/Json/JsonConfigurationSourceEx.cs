/*
 * Configuration source that applies the builder's defaults, such as the file provider, then
 * creates the custom provider so that files load through the custom parser.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;

namespace CyroRex.Portos.API.Configuration.Json
{
    class JsonConfigurationSourceEx : JsonConfigurationSource
    {
        #region Public Methods (1)

        public override IConfigurationProvider Build(IConfigurationBuilder builder)
        {
            EnsureDefaults(builder);
            return new JsonConfigurationProviderEx(this);
        }
        #endregion
    }
}
