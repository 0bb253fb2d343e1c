/*
 * Base repository that takes a MongoDB connection URL, requires it to name a database, and defers
 * building the client and database until first use. Building the database reads Client, so the
 * first Database access creates the client as well. Subclasses can override CreateClient and
 * CreateDatabase to replace the default command tracing and the acknowledged write concern.
 */
using MongoDB.Driver;
using MongoDB.Driver.Core.Events;
using CyroRex.Data.Storage;
using System;
using System.Diagnostics;

namespace CyroRex.Data.MongoDB
{
    public abstract class MongoRepositoryBase : ObservableDataStoreBase
    {
        /// <summary>
        /// Name of MongoDB's document key field, shared within the assembly.
        /// </summary>
        internal const string IDElementName = "_id";

        private readonly MongoUrl mongoUrl;
        /// <summary>
        /// Lazy built from a delegate alone runs its factory once even under concurrent reads, and
        /// caches any exception it throws.
        /// </summary>
        private readonly Lazy<MongoClient> lazyClient;
        private readonly Lazy<IMongoDatabase> lazyDatabase;

        public MongoRepositoryBase(string connection) : this(new MongoUrl(connection)) { }

        public MongoRepositoryBase(MongoUrl mongoUrl)
        {
            if (mongoUrl == null) { throw new ArgumentNullException(nameof(mongoUrl)); }
            // The database is later resolved by this name, so a URL without one is rejected here
            // instead of failing on first Database access.
            if (string.IsNullOrEmpty(mongoUrl.DatabaseName))
            {
                throw new ArgumentException("Database name is not present in provided connection string.", nameof(mongoUrl));
            }

            this.mongoUrl = mongoUrl;
            // Binding the factories to instance methods means overrides of CreateClient and
            // CreateDatabase run when Value is first read, not during this constructor.
            lazyClient = new Lazy<MongoClient>(this.CreateClientInternal);
            lazyDatabase = new Lazy<IMongoDatabase>(this.CreateDatabaseInternal);
        }

        protected MongoClient Client { get { return lazyClient.Value; } }

        protected IMongoDatabase Database { get { return lazyDatabase.Value; } }

        private MongoClient CreateClientInternal(MongoUrl mongoUrl)
        {
            MongoClientSettings settings = MongoClientSettings.FromUrl(mongoUrl);
            return this.CreateClient(settings);
        }

        private MongoClient CreateClientInternal()
        {
            return this.CreateClientInternal(this.mongoUrl);
        }

        private IMongoDatabase CreateDatabaseInternal()
        {
            // Reading Client forces client creation first, so the database always comes from that
            // single lazily built client.
            return this.CreateDatabaseInternal(this.Client, this.mongoUrl.DatabaseName);
        }

        private IMongoDatabase CreateDatabaseInternal(MongoClient client, string databaseName)
        {
            MongoDatabaseSettings settings = new MongoDatabaseSettings();
            return this.CreateDatabase(client, databaseName, settings);
        }

        /// <summary>
        /// Replaceable factory method that creates of configures the mongodb client.
        /// </summary>
        protected virtual MongoClient CreateClient(MongoClientSettings settings)
        {
            // Assigning here replaces any configurator already set on settings, and every started
            // command is then written to Trace with its command document.
            settings.ClusterConfigurator = builder =>
            {
                builder.Subscribe<CommandStartedEvent>(x => Trace.TraceInformation($"Executing mongo command: {x.Command}."));
            };

            return new MongoClient(settings);
        }

        /// <summary>
        /// Replaceable factory method that creates of configures mongodb database.
        /// </summary>
        protected virtual IMongoDatabase CreateDatabase(MongoClient client, string databaseName, MongoDatabaseSettings databaseSettings)
        {
            // Setting this explicitly on the database settings takes precedence over a write
            // concern the database would otherwise inherit from the client.
            databaseSettings.WriteConcern = WriteConcern.Acknowledged;
            return client.GetDatabase(databaseName, databaseSettings);
        }
    }
}
