/*
 * Plugs the custom parser into the standard JSON file provider. The base class opens the file and
 * hands the stream to Load, which replaces the provider's Data with the parsed keys.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;
using Newtonsoft.Json;
using System;
using System.IO;

namespace CyroRex.Portos.API.Configuration.Json
{
    class JsonConfigurationProviderEx : JsonConfigurationProvider
    {
        #region Constructors (1)

        public JsonConfigurationProviderEx(JsonConfigurationSource source)
            : base(source)
        {
        }
        #endregion

        #region Public Methods (1)

        public override void Load(Stream stream)
        {
            try
            {
                Data = JsonConfigurationFileParser.Parse(stream);
            }
            catch (JsonReaderException e)
            {
                // Reader syntax errors are rewrapped as FormatException to match the parser's own
                // errors, which pass through unwrapped.
                throw new FormatException("Unable to parse JSON.", e);
            }
        }
        #endregion
    }
}
