/*
 * A JSON configuration source whose Build returns the custom provider, so files added through it
 * are parsed by the custom parser.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;

namespace WellaLio.API.Configuration.Json
{
   internal class JsonConfigurationSourceEx : JsonConfigurationSource
   {
      public override IConfigurationProvider Build(IConfigurationBuilder builder)
      {
         // Fills in file-provider defaults from the builder before the provider uses this source.
         EnsureDefaults(builder);
         return new JsonConfigurationProviderEx(this);
      }
   }
}
