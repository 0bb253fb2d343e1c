/*
 * Lets Newtonsoft.Json read and write Settings by handing both directions to a MetaJsonSerializer
 * that the converter creates and owns. Reading turns that serializer's result into a Settings
 * through its constructor, and writing passes the Settings value straight through. Disposing the
 * converter disposes that serializer once.
 */
using System;

using CyroRex.Configuration;
using CyroRex.Configuration.Serializers.Json;
using CyroRex.Portos.Configuration;

using Newtonsoft.Json;

namespace CyroRex.Portos.API.Converters
{
    using Settings = CyroRex.Portos.Configuration.Settings;

    public sealed class SettingsJsonConverter : JsonConverter<Settings>, IDisposable
    {
        private readonly MetaJsonSerializer metaJsonSerializer;
        private bool disposed;

        public SettingsJsonConverter()
        {
            this.metaJsonSerializer = new MetaJsonSerializer();
        }

        public override Settings ReadJson(
            JsonReader reader,
            Type objectType,
            Settings existingValue,
            bool hasExistingValue,
            JsonSerializer serializer)
        {
            var meta = this.metaJsonSerializer.ReadJson(
                reader,
                objectType,
                existingValue,
                hasExistingValue,
                serializer);

            // A null result from the inner serializer yields null rather than a Settings built
            // around nothing.
            if (meta == null)
            {
                return null;
            }

            return new Settings(meta);
        }

        public override void WriteJson(
            JsonWriter writer,
            Settings value,
            JsonSerializer serializer)
        {
            this.metaJsonSerializer.WriteJson(
                writer,
                value,
                serializer);
        }

        private void Dispose(bool disposing)
        {
            // The flag turns repeated Dispose calls into no-ops, so the owned serializer is
            // disposed at most once.
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.metaJsonSerializer.Dispose();
                }

                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
