/*
 * Swaps the JSON configuration provider's parsing for the custom parser above while keeping the
 * base class's file loading and reload handling.
 */
using Microsoft.Extensions.Configuration.Json;
using Newtonsoft.Json;
using System;
using System.IO;

namespace WellaLio.API.Configuration.Json
{
   internal class JsonConfigurationProviderEx : JsonConfigurationProvider
   {
      public JsonConfigurationProviderEx(JsonConfigurationSource source) : base(source) { }

      public override void Load(Stream stream)
      {
         try
         {
            // Replaces the whole Data dictionary with the parsed keys on each load.
            Data = JsonConfigurationFileParser.Parse(stream);
         }
         catch (JsonReaderException e)
         {
            // JSON syntax errors are wrapped in FormatException; a FormatException from the parser
            // itself, such as a duplicate key, passes through unchanged.
            throw new FormatException("Unable to parse JSON.", e);
         }
      }
   }
}
