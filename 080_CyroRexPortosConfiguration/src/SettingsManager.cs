/*
 * Reads and writes settings kept as strings under keys in an ISettingRepository, using the
 * IMetaSerializer to turn that text into Settings objects and back. Raw values can also be read
 * and written through MetaValue or a plain string, with no serializing. The constructor subscribes
 * to the repository's Changed event, and each change is passed on through SettingsChanged with its
 * value deserialized. Dispose removes that subscription. After that, most operations throw
 * ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using CyroRex.Configuration;
using CyroRex.Configuration.Serializers;
using CyroRex.Portos.Core.Interfaces.Repositories;

namespace CyroRex.Portos.Configuration
{
    public class SettingsManager : IDisposable
    {
        private readonly ISettingRepository settingRepository;
        private readonly IMetaSerializer metaSerializer;
        /// <summary>
        /// Set once by Dispose(bool). It makes a second Dispose do nothing and is checked by
        /// ThrowIfDisposed.
        /// </summary>
        private bool disposed;

        public SettingsManager(ISettingRepository settingRepository, IMetaSerializer serializer)
        {
            this.settingRepository = settingRepository ?? throw new ArgumentNullException(nameof(settingRepository));
            this.metaSerializer = serializer ?? throw new ArgumentNullException(nameof(serializer));

            // While this handler is attached, the repository holds a reference to this manager.
            // Dispose detaches it.
            settingRepository.Changed += SettingRepository_Changed;
        }

        /// <summary>
        /// Raised inside the repository's Changed notification. The change's settings are null when
        /// the stored text was null or the serializer returned null.
        /// </summary>
        public event Action<SettingsChange> SettingsChanged;

        public async Task<IReadOnlyDictionary<string, Settings>> GetAllAsync(
            CancellationToken cancellationToken = default)
        {
            ThrowIfDisposed();

            var storedValues = await settingRepository.GetAll(cancellationToken)
                .ConfigureAwait(false);
            // A stored value of null, or one the serializer reads as null, gives a null entry
            // rather than a missing key.
            return storedValues.ToDictionary(i => i.Key, i => Deserialize(i.Value));
        }

        public async Task<MetaValue> GetValueAsync(string key, CancellationToken cancellationToken = default)
        {
            ThrowIfDisposed();

            var value = await settingRepository.Get(key, cancellationToken).ConfigureAwait(false);
            // Wraps the raw stored string, even when it is null, without deserializing it.
            return new MetaValue(value);
        }

        public Task SetValueAsync(string key, MetaValue value, CancellationToken cancellationToken = default)
        {
            ThrowIfDisposed();

            var valueAsString = value.ToString();
            return SetValueAsync(key, valueAsString, cancellationToken);
        }

        public Task SetValueAsync(string key, string value, CancellationToken cancellationToken = default)
        {
            ThrowIfDisposed();

            return settingRepository.Set(key, value, cancellationToken);
        }

        public Task UnsetValueAsync(string key, CancellationToken cancellationToken = default)
        {
            ThrowIfDisposed();

            return settingRepository.Unset(key, cancellationToken);
        }

        public async Task<Settings> LoadAsync(
            string key,
            CancellationToken cancellationToken = default)
        {
            ThrowIfDisposed();

            var setting = await settingRepository.Get(key, cancellationToken)
                .ConfigureAwait(false);

            // Null when the key's stored text is null or the serializer returns null.
            return Deserialize(setting);
        }

        public async Task<Settings> LoadOrEmptyAsync(
            string key,
            CancellationToken cancellationToken = default)
        {
            ThrowIfDisposed();

            // The fallback Settings has no validator, so its Validate returns Success.
            var settings = await LoadAsync(key, cancellationToken).ConfigureAwait(false);
            if (settings == null)
            {
                settings = new Settings();
            }

            return settings;
        }

        public async Task SaveAsync(string key, Settings settings,
            CancellationToken cancellationToken = default)
        {
            ThrowIfDisposed();

            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            var json = Serialize(settings);
            await settingRepository.Set(key, json, cancellationToken).ConfigureAwait(false);
        }

        public async Task DeleteAsync(string key, CancellationToken cancellationToken = default)
        {
            // This makes the same repository call as UnsetValueAsync.
            await settingRepository.Unset(key, cancellationToken)
                .ConfigureAwait(false);
        }

        private string Serialize(IMeta meta)
        {
            // The serializer writes into an in-memory buffer, and its text is read before the
            // writer is disposed.
            using (var writer = new StringWriter())
            {
                this.metaSerializer.Serialize(writer, meta);
                return writer.ToString();
            }
        }

        private Settings Deserialize(string json)
        {
            // Null text stops here, before any reader is made. A null result from the serializer
            // also gives null, not an empty Settings.
            if (json == null)
            {
                return null;
            }

            using (var reader = new StringReader(json))
            {
                var meta = this.metaSerializer.Deserialize(reader);
                return meta != null ? new Settings(meta) : null;
            }
        }

        private void SettingRepository_Changed(SettingRepositoryChange change)
        {
            // change.Value may be null, and then the forwarded settings are null.
            var value = Deserialize(change.Value);
            var settingsChange = new SettingsChange(GetSettingsChangeAction(change.Action), change.Key, value);
            SettingsChanged?.Invoke(settingsChange);
        }

        private SettingsChangeAction GetSettingsChangeAction(SettingRepositoryChangeAction action)
        {
            switch (action)
            {
                case SettingRepositoryChangeAction.Set: return SettingsChangeAction.Set;
                case SettingRepositoryChangeAction.Unset: return SettingsChangeAction.Unset;
                // Any action other than Set or Unset throws here, inside the event handler, so the
                // exception reaches the code that raised Changed.
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Only the disposing path detaches the handler, because touching the repository is only
        /// done in that case. The flag is set either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    settingRepository.Changed -= SettingRepository_Changed;
                }

                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                // Reports the runtime type, so a derived manager shows its own name.
                throw new ObjectDisposedException(GetType().FullName);
            }
        }
    }
}
