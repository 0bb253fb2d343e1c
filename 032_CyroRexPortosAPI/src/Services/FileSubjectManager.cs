/*
 * Keeps the subject record in a JSON file and serves it from a lazily filled cache. Reads go
 * through the configuration system: the file is loaded as optional JSON with reload-on-change, and
 * on first access it is bound into SubjectDTO and converted to a Subject. Every reload clears the
 * cache, so the next read binds again. Writes serialize the subject straight back to the same
 * file, and the file watcher then picks that write up as a change.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using CyroRex.mPOS.API.Infrastructure.Services;

namespace CyroRex.Portos.API.Services
{
    public sealed class FileSubjectManager : ISubjectManager, ISubjectProvider, IDisposable
    {
        private readonly LazyValueCache<Subject> subjectCache;
        
        private bool disposedValue;


        private string SubjectFilePath { get; }
        private IConfiguration SubjectConfiguration { get; }
        private IDisposable ChangeTokenSubscription { get; }

        public FileSubjectManager(string subjectFilePath)
        {
            if (string.IsNullOrEmpty(subjectFilePath)) throw new ArgumentException("Subject file path can not be empty.", nameof(subjectFilePath));

            SubjectFilePath = subjectFilePath;
            // Because the file is optional, a missing file yields empty configuration, so the
            // bound SID stays 0 instead of causing an error.
            SubjectConfiguration = new ConfigurationBuilder().AddJsonFile(subjectFilePath, optional: true, reloadOnChange: true).Build();
            subjectCache = new LazyValueCache<Subject>(LoadSubject);
            // ChangeToken.OnChange subscribes again after each fire, so every reload clears the
            // cache, not just the first. The subscription is kept so it can be disposed.
            ChangeTokenSubscription = ChangeToken.OnChange(SubjectConfiguration.GetReloadToken, OnSubjectConfigurationFileChanged);
        }

        public IChangeToken GetReloadToken()
        {
            ThrowIfDisposed();
            return SubjectConfiguration.GetReloadToken();
        }

        public Task<Subject> GetSubjectAsync(CancellationToken cancellationToken)
        {
            ThrowIfDisposed();
            // The token only stops the work from being scheduled; once started, reading the cached
            // value or loading a fresh one runs to completion.
            return Task.Run(() => subjectCache.Value, cancellationToken);
        }

        private Subject LoadSubject()
        {
            var dto = new SubjectDTO();
            SubjectConfiguration.Bind(dto);
            return dto.ToSubject();
        }

        public Task SetSubjectAsync(Subject subject, CancellationToken cancellationToken) => Task.Run(() => SetSubject(subject), cancellationToken);

        private void SetSubject(Subject subject)
        {
            if (subject == null) throw new ArgumentNullException(nameof(subject));

            var json = JsonConvert.SerializeObject(subject);
            File.WriteAllText(SubjectFilePath, json);
        }

        private void OnSubjectConfigurationFileChanged()
        {
            subjectCache.ClearValue();
        }

        private void Dispose(bool disposing)
        {
            ChangeTokenSubscription.Dispose();
            if (disposedValue) return;

            disposedValue = true;
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        private void ThrowIfDisposed()
        {
            if (disposedValue) throw new ObjectDisposedException(GetType().FullName);
        }
    }
}
