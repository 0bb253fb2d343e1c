/*
 * Stores and queries domain models of type TModel in a MongoDB collection whose documents are
 * typed as TDtoModel. The mapping provider converts each model to a DTO before a write and each
 * returned DTO back to a model. The collection, the id getters, the version accessor and the
 * exception converter are all built lazily on first use, and the collection is configured once on
 * its first read. NData count and query options are translated into driver filters, with a virtual
 * hook that derived classes can use for custom operations. Successful single-document writes and
 * deletes raise DataStoreChanged with the affected id, and driver MongoExceptions are rethrown
 * through the exception converter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using MongoDB.Bson;
using MongoDB.Driver;
using CyroRex.Common.Extensions;
using CyroRex.Data.Attributes;
using CyroRex.Data.MongoDB.Converters;
using CyroRex.Data.MongoDB.Extensions;
using CyroRex.Data.MongoDB.NData;
using CyroRex.Data.MongoDB.Repositories.Extensions;
using CyroRex.Data.MongoDB.Resources;
using CyroRex.Data.Querying;
using CyroRex.Data.Storage;
using CyroRex.Data.Helpers;
using CyroRex.NData;
using CyroRex.Reflection;
using CyroRex.Reflection.Extensions;
using CyroRex.Reflection.Helpers;

namespace CyroRex.Data.MongoDB
{
	/// <summary>
	/// Base for repositories that expose TModel to callers while persisting TDtoModel documents.
	/// Derived classes call the protected helpers below and may override Initialize, Configure,
	/// Translate and Include.
	/// </summary>
	public abstract class MongoRepositoryBase<TModel, TDtoModel>
		: MongoRepositoryBase
		where TModel : class
		where TDtoModel : class
	{
		/// <summary>
		/// Turns NData filter trees on TModel into FilterDefinition on TDtoModel, using the mapping
		/// provider plus the Translate hook registered in the constructor.
		/// </summary>
		private readonly IMongoFilterDefinitionNDataTranslator<TDtoModel, TModel> ndataTranslator;
		/// <summary>
		/// Single point of conversion in both directions; Convert and ConvertBack below only
		/// forward to it.
		/// </summary>
		private readonly ITypePairMappingProvider<TModel, TDtoModel> mappingProvider;

		/// <summary>
		/// Produces the key of a TModel instance; read through GetModelId, which also maps an empty
		/// string key to null.
		/// </summary>
		private readonly Lazy<Func<object, object>> lazyGetModelIdFunc;
		/// <summary>
		/// Same as the model id getter but for TDtoModel; used to decide insert versus update and
		/// to check ids after an insert.
		/// </summary>
		private readonly Lazy<Func<object, object>> lazyGetDtoModelIdFunc;
		/// <summary>
		/// Deferred so that constructing a repository does not touch the database; read it only
		/// through the Collection property so configuration is applied.
		/// </summary>
		private readonly Lazy<IMongoCollection<TDtoModel>> lazyCollection;
		/// <summary>
		/// Accessor for the DTO property marked with ResourceVersionAttribute, or null when there
		/// is none; when present, updates increment that field on the server.
		/// </summary>
		private readonly Lazy<IMemberAccessor> lazyVersionMemberAccessor;
		/// <summary>
		/// Built on first use because it needs the collection, so creating it also triggers
		/// collection creation and configuration.
		/// </summary>
		private readonly Lazy<Converters.MongoExceptionConverter<TModel, TDtoModel>> lazyExceptionConverter;

		/// <summary>
		/// Initializes a new instance of the <see cref="MongoRepositoryBase{TModel, TDtoModel}"/> class.
		/// </summary>
		/// <param name="connectionString"></param>
		/// <param name="collectionName">Collection name.</param>
		/// <param name="mappingProvider"></param>
		public MongoRepositoryBase(string connectionString, string collectionName, ITypePairMappingProvider<TModel,TDtoModel> mappingProvider)
			: this(new MongoUrl(connectionString), collectionName, mappingProvider)
		{ }

        /// <summary>
        /// Initializes a new instance of the <see cref="MongoRepositoryBase{TModel, TDtoModel}"/> class.
        /// </summary>
        /// <param name="mongoUrl"></param>
        /// <param name="collectionName">Collection name.</param>
        /// <param name="mappingProvider"></param>
        public MongoRepositoryBase(MongoUrl mongoUrl, string collectionName, ITypePairMappingProvider<TModel,TDtoModel> mappingProvider) 
			: base(mongoUrl)
		{
			// These checks run after the base constructor has already received mongoUrl.
			if (mongoUrl == null) throw new ArgumentNullException(nameof(mongoUrl));
			if (mappingProvider == null) throw new ArgumentNullException(nameof(mappingProvider));
			// Both null and "" are rejected, since the collection name is needed later by
			// CreateCollection.
			if (string.IsNullOrEmpty(collectionName)) throw new ArgumentException("Collection name can not be empty.", nameof(collectionName));

			this.mappingProvider = mappingProvider;
            // The translator is given the mapping provider so member paths on TModel can be mapped
            // to their DTO counterparts.
            this.ndataTranslator = new MongoFilterDefinitionNDataTranslator<TDtoModel, TModel>(mappingProvider);
            // Registers the virtual Translate method as an extra operation translator, so derived
            // classes can supply filters for NData operations without replacing the translator.
            this.ndataTranslator.Translators.Add(new DelegateMongoFilterDefinitionNDataOperationTranslator<TDtoModel>(Translate));

			// The name is captured by the closure; Database.GetCollection runs only on the first
			// read of Collection.
			this.lazyCollection = new Lazy<IMongoCollection<TDtoModel>>(() => CreateCollection(collectionName));

			// Each factory runs once on first access of Value; an exception thrown by a factory is
			// cached by Lazy and rethrown on each later access.
			this.lazyGetModelIdFunc = new Lazy<Func<object, object>>(CreateGetModelIdDelegate);
			this.lazyGetDtoModelIdFunc = new Lazy<Func<object, object>>(CreateGetDtoModelIdDelegate);
			// Creating this accessor validates the version property, so an invalid marking
			// surfaces at the first update or batch save, not at construction.
			this.lazyVersionMemberAccessor = new Lazy<IMemberAccessor>(CreateVersionPropertyAccessorOrDefault);
			this.lazyExceptionConverter = new Lazy<MongoExceptionConverter<TModel, TDtoModel>>(CreateExceptionConverter);

			// Initialize derived class.
			this.Initialize();
		}

		/// <summary>
		/// Every operation in this class reaches the database through this property, which also
		/// guarantees Configure has been called before the collection is used.
		/// </summary>
		protected IMongoCollection<TDtoModel> Collection
		{
			get
			{
				// Must be read before Value: on the first access it is false, Value then creates
				// the collection, and the branch below configures it; later accesses skip
				// configuration.
				bool created = lazyCollection.IsValueCreated;

				var collection = lazyCollection.Value;

				// Two threads can both see false here; ConfigureInternal's lock and static flag
				// reduce that to a single Configure call.
				if (!created)
				{
					// configure newly init collection
					this.ConfigureInternal(collection);
				}

				return collection;
			}
		}
		
		/// <summary>
		/// Perform initialization of concrete repository implementation.
		/// </summary>
		/// <remarks>This method is called after the base class initialization. You can override
		/// this method to provide custom initialization for your repository.</remarks>
		protected virtual void Initialize()
		{
		}

		/// <summary>
		/// Configure database collection.
		/// </summary>
		/// <param name="collection"></param>
		/// <remarks>You can use this method to change database collection settings.</remarks>
		protected virtual void Configure(IMongoCollection<TDtoModel> collection)
		{
		}

		#region Find helpers

		/// <summary>
		/// Counts all documents in the collection.
		/// </summary>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		protected Task<long> CountInternalAsync(CancellationToken cancellationToken)
		{
			// An empty filter matches every document, so this counts the whole collection.
			return CountInternalAsync(FilterDefinition<TDtoModel>.Empty, cancellationToken);
		}

		/// <summary>
		/// Counts the total number of documents in the collection satisfying predicate.
		/// </summary>
		/// <param name="filter"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		protected Task<long> CountInternalAsync(Expression<Func<TDtoModel, bool>> filter, CancellationToken cancellationToken)
		{
			// Uses the driver's implicit conversion from a LINQ expression to a FilterDefinition.
			return CountInternalAsync((FilterDefinition<TDtoModel>)filter, cancellationToken);
		}

		/// <summary>
		/// Counts the total number of documents in the collection satisfying predicate.
		/// </summary>
		/// <param name="filter"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		protected Task<long> CountInternalAsync(FilterDefinition<TDtoModel> filter, CancellationToken cancellationToken)
		{
			try
			{
                var options = new global::MongoDB.Driver.CountOptions();

                // The driver task is returned directly without awaiting it here.
                return Collection.CountAsync(filter, options, cancellationToken);
			}
			catch (MongoException e)
			{
                throw ExceptionConverter.Convert(DatabaseOperation.Count, e);
			}
		}

		/// <summary>
		/// Finds all documents in the collection.
		/// </summary>
		protected IEnumerable<TModel> FindAllInternal()
		{
			// Pagination.None is passed so the Filter extension applies no paging.
			return this.FindAllInternal(Pagination.None);
		}

		/// <summary>
		/// Finds all documents in the collection.
		/// </summary>
		protected IEnumerable<TModel> FindAllInternal(Pagination pagination)
		{
			try
			{
				var options = new FindOptions();

                var filterDto = FilterDefinition<TDtoModel>.Empty;

                // Executes synchronously; ToList materialises all matching DTOs before any
                // conversion happens.
                var bsonList = Collection
                    .Find(filterDto, options)
                    .Filter(pagination)
                    .ToList();

				// Select is deferred, so ConvertBack runs when the caller enumerates, outside this
				// try block, and again on every enumeration.
				return bsonList.Select(ConvertBack);
			}
			catch (MongoException e)
			{
				throw ExceptionConverter.Convert(DatabaseOperation.FindAll, e);
			}
		}

		/// <summary>
		/// Finds all documents in the collection.
		/// </summary>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		protected Task<TModel[]> FindAllInternalAsync(CancellationToken cancellationToken)
		{
			return FindAllInternalAsync(Pagination.None, cancellationToken);
		}

		/// <summary>
		/// Finds all documents in the collection.
		/// </summary>
		/// <param name="pagination"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		protected Task<TModel[]> FindAllInternalAsync(Pagination pagination, CancellationToken cancellationToken)
		{
			try
			{
				var all = FilterDefinition<TDtoModel>.Empty;

				// Errors raised while the query runs are converted inside FindInternalAsync with
				// DatabaseOperation.Find; this catch only sees synchronous failures.
				return this.FindInternalAsync(all, pagination, cancellationToken);
			}
			catch (MongoException e)
			{
				throw ExceptionConverter.Convert(DatabaseOperation.FindAll, e);
			}

        }

        /// <summary>
        /// Finds the document in the collection satisfying the predicate.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        protected Task<TModel[]> FindInternalAsync(Expression<Func<TDtoModel, bool>> filter, CancellationToken cancellationToken)
		{
			// Runs the filter with Pagination.None, so every matching document is returned.
			return this.FindInternalAsync(filter, Pagination.None, cancellationToken);
        }

		/// <summary>
		/// Finds the document in the collection satisfying the predicate.
		/// </summary>
		/// <param name="filter"></param>
		/// <param name="pagination"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		protected Task<TModel[]> FindInternalAsync(Expression<Func<TDtoModel, bool>> filter, Pagination pagination, CancellationToken cancellationToken)
		{
			// The expression becomes a FilterDefinition via the driver's implicit conversion, then
			// the paginated overload does the work.
			return FindInternalAsync((FilterDefinition<TDtoModel>)filter, pagination, cancellationToken);
        }

        /// <summary>
        /// Finds the document in the collection satisfying the predicate.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        protected Task<TModel[]> FindInternalAsync(FilterDefinition<TDtoModel> filter, CancellationToken cancellationToken)
        {
            // Routes to the paginated overload with Pagination.None, so every matching document is
            // returned.
            return FindInternalAsync(filter, Pagination.None, cancellationToken);
        }

        /// <summary>
        /// Custom filter definition translator.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="result">If this member returns <c>true</c>, then this parameter will
        /// contain an MongoDB filter definition created for the given NData operation.</param>
        /// <returns></returns>
        protected virtual bool Translate(NDataOperationTranslationContext context, out FilterDefinition<TDtoModel> result)
        {
            // The default declines every operation by returning false with a null filter;
            // overrides return true and set result only for operations they handle.
            result = null;
            return false;
        }

        /// <summary>
        /// Called by the NData query helper only when mapped include options contain items; without
        /// an override such queries fail with NotSupportedException after the page has been
        /// fetched.
        /// </summary>
        protected virtual Task Include(IEnumerable<TDtoModel> models, IncludeOptions includeOpts, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns both the number of matches and the number the requested page would contain,
        /// without loading any documents.
        /// </summary>
        protected async Task<ICountResult<TModel>> CountInternalAsync(CyroRex.NData.ICountOptions<TModel> countOptions, CancellationToken cancellationToken)
        {
            if (countOptions == null) throw new ArgumentNullException(nameof(countOptions));
            cancellationToken.ThrowIfCancellationRequested();

            var options = new FindOptions();
            // A missing filter means the whole collection is counted.
            var query = countOptions.Filter != null ? this.ndataTranslator.Translate(countOptions.Filter) : FilterDefinition<TDtoModel>.Empty;

            try
            {
                var collection = this.Collection;
                var fluentFind = collection.Find(query, options);

                // Counts all matches; pagination is applied afterwards in memory, not on the
                // server.
                long totalCount = await fluentFind
                        .CountAsync(cancellationToken)
                        .ConfigureAwait(false)
                        ;

                // Without pagination the page size defaults to the total and the skip to zero, so
                // count equals totalCount.
                var pageCount = countOptions.Pagination?.Take ?? totalCount;
                var skipCount = countOptions.Pagination?.Skip ?? 0u;
                // Example: 25 matches with skip 20 and take 10 gives min(5, 10) = 5; skip 30 gives
                // -5, which Max clamps to 0.
                var count = System.Math.Max(0L, System.Math.Min(totalCount - skipCount, pageCount));

                return new CountResult<TModel>(countOptions, count, totalCount);
            }
            catch (MongoException ex)
            {
                throw this.ExceptionConverter.Convert(DatabaseOperation.Count, ex);
            }
        }

        /// <summary>
        /// Counts all matches first, then fetches the sorted, paginated page and optional includes,
        /// and returns both in a QueryResult.
        /// </summary>
        protected async Task<IQueryResult<TModel>> FindInternalAsync(CyroRex.NData.IQueryOptions<TModel> queryOptions, CancellationToken cancellationToken)
        {
            if (queryOptions == null) throw new ArgumentNullException(nameof(queryOptions));
            cancellationToken.ThrowIfCancellationRequested();

            long totalCount;
            List<TDtoModel> dtoModels;

            var options = new FindOptions();
            // A null filter selects every document; otherwise the NData tree is translated,
            // possibly through the Translate hook.
            var query = queryOptions.Filter != null ? this.ndataTranslator.Translate(queryOptions.Filter) : FilterDefinition<TDtoModel>.Empty;
            // Reads Collection, so creation and configuration happen here; any exception from
            // rendering the filter is raised outside the try block and is not converted.
            query.Render(this.Collection);

            dtoModels = null;

            try
            {
                var collection = this.Collection;
                var fluentFind = collection.Find(query, options);

                // totalCount covers all matches regardless of paging, so callers can compute page
                // counts.
                totalCount = await fluentFind
                    .CountAsync(cancellationToken)
                    .ConfigureAwait(false);

                // Sort and include options are expressed on TModel and must be mapped to DTO
                // members before the driver can use them.
                var sortOpts = queryOptions.Sort.Map<TDtoModel>(this.mappingProvider);
                var includeOpts = queryOptions.Include.Map<TDtoModel>(this.mappingProvider);

                // The same fluent find is reused: sorting is applied before pagination so skip and
                // take act on the ordered results.
                dtoModels = await fluentFind
                    .Sort(sortOpts)
                    .Paginate(queryOptions.Pagination)
                    .ToListAsync(cancellationToken)
                    .ConfigureAwait(false);

                // Include runs on DTOs, before conversion, so it can fill related data that
                // ConvertBack will carry over.
                if (includeOpts.Items.Count > 0)
                    await this.Include(dtoModels, includeOpts, cancellationToken).ConfigureAwait(false);

            }
            catch (MongoException ex)
            {
                throw this.ExceptionConverter.Convert(DatabaseOperation.Find, ex);
            }

            // Conversion happens after the try block, so mapping errors are not reported as
            // database errors.
            var array = dtoModels?.Select(this.ConvertBack).ToArray();
            return new QueryResult<TModel>(queryOptions, array, totalCount);
        }

        /// <summary>
        /// Finds the document in the collection satisfying the predicate.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="pagination"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        protected async Task<TModel[]> FindInternalAsync(FilterDefinition<TDtoModel> filter, Pagination pagination, CancellationToken cancellationToken)
		{
			// Fails fast before any database round trip when the caller has already cancelled.
			cancellationToken.ThrowIfCancellationRequested();

			try
			{
				var options = new FindOptions();

				// Filter applies the pagination to the fluent find before the results are
				// materialised.
				var bsonList = await Collection
					.Find(filter, options)
					.Filter(pagination)
					.ToListAsync(cancellationToken)
					.ConfigureAwait(false);

				// ToArray converts eagerly, unlike FindAllInternal, so the caller gets fully
				// mapped models.
				return bsonList
					.Select(ConvertBack)
					.ToArray();
			}
			catch (MongoException e)
			{
				throw ExceptionConverter.Convert(DatabaseOperation.Find, e);
			}
		}

		/// <summary>
		/// Checks if the collection contain any document satisfying the predicate.
		/// </summary>
		/// <param name="filter"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		protected Task<bool> AnyInternalAsync(Expression<Func<TDtoModel, bool>> filter, CancellationToken cancellationToken)
		{
			// Converts the expression to a FilterDefinition and defers to the overload below.
			return AnyInternalAsync((FilterDefinition<TDtoModel>)filter, cancellationToken);
		}

		/// <summary>
		/// Checks if the collection contain any document satisfying the predicate.
		/// </summary>
		/// <param name="filter"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		protected async Task<bool> AnyInternalAsync(FilterDefinition<TDtoModel> filter, CancellationToken cancellationToken)
		{
			// Throws right away if cancellation was already requested, so no query is sent.
			cancellationToken.ThrowIfCancellationRequested();

			try
			{
				// AnyAsync lets the driver stop after the first match instead of counting.
				return await Collection
					.Find(filter)
					.AnyAsync(cancellationToken)
					.ConfigureAwait(false);
			}
			catch (MongoException e)
			{
				throw ExceptionConverter.Convert(DatabaseOperation.Find, e);
			}
		}

		/// <summary>
		/// Converts the expression to a FilterDefinition and defers to the overload below.
		/// </summary>
		protected Task<TModel> FirstOrDefaultInternalAsync(Expression<Func<TDtoModel, bool>> filter, CancellationToken cancellationToken)
		{
			// Uses the driver's implicit conversion from a LINQ expression to a FilterDefinition.
			return FirstOrDefaultInternalAsync((FilterDefinition<TDtoModel>)filter, cancellationToken);
		}

		/// <summary>
		/// FirstOrDefault in the collection satisfying the predicate.
		/// </summary>
		/// <param name="filter"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		protected async Task<TModel> FirstOrDefaultInternalAsync(FilterDefinition<TDtoModel> filter, CancellationToken cancellationToken)
		{
			// Throws right away if cancellation was already requested, so no query is sent.
			cancellationToken.ThrowIfCancellationRequested();

			try
			{
				// Which document comes first is unspecified because no sort is applied.
				var bsonModel = await Collection
					.Find(filter)
					.FirstOrDefaultAsync(cancellationToken)
					.ConfigureAwait(false);

				// No match yields null instead of passing null to the mapping provider.
				return bsonModel == null
					? null
					: ConvertBack(bsonModel);
			}
			catch (MongoException e)
			{
				throw ExceptionConverter.Convert(DatabaseOperation.Find, e);
			}
		}

		/// <summary>
		/// Converts the expression to a FilterDefinition and defers to the overload below.
		/// </summary>
		protected Task<TModel> SingleOrDefaultInternalAsync(Expression<Func<TDtoModel, bool>> filter, CancellationToken cancellationToken)
		{
			// Uses the driver's implicit conversion from a LINQ expression to a FilterDefinition.
			return SingleOrDefaultInternalAsync((FilterDefinition<TDtoModel>)filter, cancellationToken);
		}

		/// <summary>
		/// SingleOrDefault in the collection satisfying the predicate.
		/// </summary>
		/// <param name="filter"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		protected async Task<TModel> SingleOrDefaultInternalAsync(FilterDefinition<TDtoModel> filter, CancellationToken cancellationToken)
		{
			// Throws right away if cancellation was already requested, so no query is sent.
			cancellationToken.ThrowIfCancellationRequested();

			try
			{
				// A second matching document makes the driver throw instead of returning one of
				// them.
				var bsonModel = await Collection
					.Find(filter)
					.SingleOrDefaultAsync(cancellationToken)
					.ConfigureAwait(false);

				// No match yields null instead of passing null to the mapping provider.
				return bsonModel == null
					? null
					: ConvertBack(bsonModel);
			}
			catch (MongoException e)
			{
				throw ExceptionConverter.Convert(DatabaseOperation.Find, e);
			}
		}

		/// <summary>
		/// Id is expected to be MongoDB compatible type.
		/// </summary>
		protected async Task<TModel> FindByIdInternalAsync(object id, CancellationToken cancellationToken)
		{
			// Throws right away if cancellation was already requested, so no query is sent.
			cancellationToken.ThrowIfCancellationRequested();

			// A default id such as 0, Guid.Empty or null cannot address a stored document and is
			// rejected before querying.
			if (id.EqualsDefaultValue())
			{
				throw new ArgumentException(Messages.ModelsIdIsNotSet, nameof(id));
			}
			
			// Wraps the raw id so it can be placed in a filter document; an unsupported CLR type
			// fails here.
			var bsonId = BsonValue.Create(id);
			TDtoModel bsonModel = null;

			try
			{
				var options = new FindOptions
				{
				};

				// Matches only on the id element, so at most one document is returned.
				bsonModel = await Collection
					.Find(new BsonDocument(IDElementName, bsonId), options)
					.FirstOrDefaultAsync(cancellationToken)
					.ConfigureAwait(false);
			}
			catch (MongoException e)
			{
				throw ExceptionConverter.Convert(DatabaseOperation.Find, e);
			}

			// Null means no document with that id exists.
			return bsonModel == null
				? null
				: ConvertBack(bsonModel);
		}

		#endregion

		#region Insert helpers

		/// <summary>
		/// Inserts one model and returns it as re-read from the stored DTO, after announcing the
		/// new id.
		/// </summary>
		protected async Task<TModel> InsertInternalAsync(TModel model, CancellationToken cancellationToken)
		{
			if (model == null) throw new ArgumentNullException("model");

			cancellationToken.ThrowIfCancellationRequested();

			// Mapping happens outside the try block, so mapping failures are not converted.
			TDtoModel dto = Convert(model);

			try
			{
				var options = new InsertOneOptions()
				{
				};

				await Collection.InsertOneAsync(dto, options, cancellationToken);
			}
			catch (MongoException e)
			{
				// The context carries both the model and its DTO so the converter can report which
				// record failed.
				var context = new ExceptionConvertContext(DatabaseOperation.Insert, model, dto);
				throw ExceptionConverter.Convert(e, context);
			}

			// check
			if (GetDtoModelId(dto).EqualsDefaultValue())
			{
				// The driver can assign an id to the DTO during insert; a DTO that still has no id
				// afterwards is treated as an error instead of being returned.
				throw new InvalidOperationException(Messages.ModelsIdNotSetAfterInsertOperation);
			}

			// Converting back from the DTO carries any server-side or driver-assigned id into the
			// returned model.
			model = this.ConvertBack(dto);

			var id = GetModelId(model);
            // The event is raised only after a successful insert, with the id taken from the
            // returned model.
            this.RaiseDataStoreChanged(new DataStoreChangedEventArgs(DataStoreChangeAction.Insert, typeof(TModel), new object[] { id }));

            return model;
		}
		
		#endregion

		#region Update helpers

		/// <summary>
		/// Writes the full DTO as an update of the document with the same id; with upsert true a
		/// missing document is created.
		/// </summary>
		private async Task<TModel> UpdateInternalAsync(TModel model, bool upsert, CancellationToken cancellationToken)
		{
			if (model == null) throw new ArgumentNullException("model");
			cancellationToken.ThrowIfCancellationRequested();

			// Updates need an existing id; models without one go through InsertInternalAsync
			// instead.
			if (GetModelId(model).EqualsDefaultValue())
			{
				throw new InvalidOperationException(Messages.ModelsIdIsNotSet);
			}

			var dto = Convert(model);
			var id = GetDtoModelId(dto);
			// The whole DTO is turned into a set-style update, so every mapped field is written.
			var update = dto
				.ToMongoUpdate(Collection.Settings);

			cancellationToken.ThrowIfCancellationRequested();

			try
			{
				// The version increment, the server round trip and the change event all happen
				// inside the helper.
				model = await UpdateInternalAsyncImpl(id, update, upsert, cancellationToken);
			}
			catch (MongoException e)
			{
				var context = new ExceptionConvertContext(DatabaseOperation.Update, model, dto);
				throw ExceptionConverter.Convert(e, context);
			}

			return model;
		}

		/// <summary>
		/// Inserts all models in one ordered bulk write and returns them converted back in request
		/// order.
		/// </summary>
		protected async Task<TModel[]> InsertInternalAsync(TModel[] models, CancellationToken cancellationToken)
		{
			if (models == null) throw new ArgumentNullException("models");
			cancellationToken.ThrowIfCancellationRequested();

			// An empty array is returned as is, without contacting the server.
			if (models.Length == 0)
				return models;

			BulkWriteResult<TDtoModel> bulkWriteResult = null;

			// Ordered writes stop at the first failure, so earlier documents may already be stored
			// when an exception is thrown.
			var options = new BulkWriteOptions()
			{
				IsOrdered = true, // the default value is true actually
			};

			var dtoRequests = new List<WriteModel<TDtoModel>>();
			var dtoModels = new List<TDtoModel>();
			var resultModels = new List<TModel>();

			// DTOs and requests are kept in parallel lists so the error context can report every
			// DTO of the batch.
			for (var i = 0; i < models.Length; i++)
			{
				TModel model = models[i];
				TDtoModel dtoModel = Convert(model);

				var insertRequest = new InsertOneModel<TDtoModel>(dtoModel);

				dtoModels.Add(dtoModel);
				dtoRequests.Add(insertRequest);
			}

			cancellationToken.ThrowIfCancellationRequested();

			try
			{
				bulkWriteResult = await Collection
					.BulkWriteAsync(dtoRequests, options)
					.ConfigureAwait(false);
			}
			catch (MongoException e)
			{
                var context = new ExceptionConvertContext(DatabaseOperation.InsertBatch, models, dtoModels);
				throw ExceptionConverter.Convert(e, context);
			}

			// ProcessedRequests is read in request order; each insert request still holds its DTO,
			// which the driver may have given an id.
			for (var i = 0; i < bulkWriteResult.ProcessedRequests.Count; i++)
			{
				var processedRequest = bulkWriteResult.ProcessedRequests[i];

				TDtoModel dtoModel;
				DataStoreChangeAction changeAction;

				if (processedRequest.ModelType == WriteModelType.InsertOne)
				{
					var insertRequest = (InsertOneModel<TDtoModel>)processedRequest;
					dtoModel = insertRequest.Document;
					changeAction = DataStoreChangeAction.Insert;
				}
				else
				{
					// Only insert requests are built above, so any other request type is rejected.
					throw new NotSupportedException();
				}

				var model = ConvertBack(dtoModel);

				var id = GetModelId(model);
				// One change event is raised per stored document, after the whole batch succeeded.
				this.RaiseDataStoreChanged(new DataStoreChangedEventArgs(changeAction, typeof(TModel), new object[] { id }));

				resultModels.Add(model);
			}

			return resultModels.ToArray();
		}

		/// <summary>
		/// Saves each model in one ordered bulk write: models without an id are inserted, the
		/// others are upserted by id.
		/// </summary>
		protected async Task<TModel[]> SaveInternalAsync(TModel[] models, CancellationToken cancellationToken)
		{
			if (models == null) throw new ArgumentNullException("models");
			cancellationToken.ThrowIfCancellationRequested();

			if (models.Length == 0)
				return models;

			BulkWriteResult<TDtoModel> bulkWriteResult = null;

			var dtoRequests = new List<WriteModel<TDtoModel>>();
			// All models are mapped before any request is built; dtoModels[i] lines up with
			// models[i].
			var dtoModels = models.Select(Convert).ToArray();
			var resultModels = new List<TModel>();

			var options = new BulkWriteOptions()
			{
				IsOrdered = true, // the default value is true actually
			};

			for (var i = 0; i < models.Length; i++)
			{
				TDtoModel dtoModel = dtoModels[i];
				var dtoModelId = GetDtoModelId(dtoModel);
				WriteModel<TDtoModel> request;

				// A default id means the document is new, so a plain insert is used and the driver
				// may assign the id.
				if (dtoModelId.EqualsDefaultValue())
				{
                    request = new InsertOneModel<TDtoModel>(dtoModel);
				}
				else
				{
                    // insert (update doc with extended version)
                    var filterId = BsonValue.Create(dtoModelId);
					// Builds a full-document update from the DTO, like the single-model update
					// path.
					var update = dtoModel.ToMongoUpdate(Collection.Settings);

					// automatically increment document version
					var versionAccessor = this.lazyVersionMemberAccessor.Value;
					// Increments the server-side version for each update request when the DTO has
					// a marked version property.
					if (versionAccessor != null)
						update = update.IncrementDocumentVersion(versionAccessor.Name);

					var updateRequest = new UpdateOneModel<TDtoModel>(new BsonDocument(IDElementName, filterId), update);
					// Upsert creates the document when no document has that id, so the request
					// cannot silently do nothing.
					updateRequest.IsUpsert = true;
					request = updateRequest;
				}

				dtoRequests.Add(request);
			}

			cancellationToken.ThrowIfCancellationRequested();

			try
			{
                bulkWriteResult = await Collection
                    .BulkWriteAsync(dtoRequests, options)
                    .ConfigureAwait(false);
            }
			catch (MongoException e)
			{
				// The context carries every model and DTO of the batch, since it is unknown here
				// which request failed.
				var context = new ExceptionConvertContext(DatabaseOperation.UpdateBatch, models, dtoModels);
				throw ExceptionConverter.Convert(e, context);
			}

            for (var i = 0; i < bulkWriteResult.ProcessedRequests.Count; i++)
            {
                var processedRequest = bulkWriteResult.ProcessedRequests[i];

                TDtoModel dtoModel;
                DataStoreChangeAction changeAction;

                // Insert requests carry their DTO, so no extra read is needed.
                if (processedRequest.ModelType == WriteModelType.InsertOne)
                {
                    var insertRequest = (InsertOneModel<TDtoModel>)processedRequest;
                    dtoModel = insertRequest.Document;
                    changeAction = DataStoreChangeAction.Insert;
                }
                else if (processedRequest.ModelType == WriteModelType.UpdateOne)
                {
                    var bsonId = BsonValue.Create(GetDtoModelId(dtoModels[i]));
                    var updateRequest = (UpdateOneModel<TDtoModel>)processedRequest;
                    // Re-reads each updated document by the request's id filter so the returned
                    // model reflects the stored state, including an incremented version.
                    dtoModel = Collection.Find(updateRequest.Filter).First();
                    changeAction = DataStoreChangeAction.Update;
                }
                else
                {
                    throw new NotSupportedException();
                }

                // Each result is converted back and announced individually after the batch has
                // succeeded.
                var model = ConvertBack(dtoModel);
                var id = GetModelId(model);

                this.RaiseDataStoreChanged(new DataStoreChangedEventArgs(changeAction, typeof(TModel), new object[] { id }));

                resultModels.Add(model);
            }

            return resultModels.ToArray();
        }


        /// <summary>
        /// Applies an id-filtered update with findOneAndUpdate and returns the document as stored
        /// after the change.
        /// </summary>
        private async Task<TModel> UpdateInternalAsyncImpl(object id, UpdateDefinition<TDtoModel> update, bool upsert, CancellationToken cancellationToken)
        {
            // A default id cannot identify a document, so the update is refused before any network
            // call.
            if (id.EqualsDefaultValue()) throw new ArgumentNullException(Messages.ModelsIdIsNotSet);
            if (update == null) throw new ArgumentNullException("update");

            cancellationToken.ThrowIfCancellationRequested();

            var bsonId = BsonValue.Create(id);

            // automatically increment document version
            var versionAccessor = this.lazyVersionMemberAccessor.Value;
            // The version increment is added to the caller's update definition, so every update
            // through this method bumps the version.
            if (versionAccessor != null)
                update = update.IncrementDocumentVersion(versionAccessor.Name);

            // Filtering by id alone means no optimistic check on the version value is made here.
            var filter = new BsonDocument(IDElementName, bsonId); // make filter by id only

            var options = new FindOneAndUpdateOptions<TDtoModel>()
            {
                IsUpsert = upsert,
                ReturnDocument = ReturnDocument.After, // return modified document
            };

            // Checked again after building the update, just before the round trip.
            cancellationToken.ThrowIfCancellationRequested();

            var resultDtoModel = await Collection
                .FindOneAndUpdateAsync(filter, update, options)
                .ConfigureAwait(false);

            // The returned model is built from the post-update document, not from the caller's
            // input.
            var resultModel = this.ConvertBack(resultDtoModel);
            var modelId = this.GetModelId(resultModel);

            // The event is raised only after the server returned the updated document.
            this.RaiseDataStoreChanged(new DataStoreChangedEventArgs(DataStoreChangeAction.Update, typeof(TModel), new object[] { modelId }));

            return resultModel;
        }

        #endregion

        #region Delete helpers

        /// <summary>
        /// An empty filter removes every document; no per-document change events are raised for it.
        /// </summary>
        protected Task<DeleteResult> DeleteAllInternalAsync(CancellationToken cancellationToken)
        {
            // DeleteInternalAsync rejects a null filter, while FilterDefinition.Empty is not null
            // and matches every document.
            return DeleteInternalAsync(FilterDefinition<TDtoModel>.Empty, cancellationToken);
		}

		/// <summary>
		/// Deletes the document whose id equals the model's id; other fields of the model are
		/// ignored.
		/// </summary>
		protected Task<TModel> DeleteInternalAsync(TModel model, CancellationToken cancellationToken)
		{
			if (model == null) throw new ArgumentNullException("model");
			cancellationToken.ThrowIfCancellationRequested();

			// The model is mapped to its DTO only to read the stored id.
			TDtoModel dtoModel = Convert(model);
			var id = GetDtoModelId(dtoModel);

			// Resolves to the public object overload, which wraps the id as a BsonValue.
			return DeleteByIdInternalAsync(id, cancellationToken);
		}

		/// <summary>
		/// Only null is rejected here, not other default values such as 0.
		/// </summary>
		protected Task<TModel> DeleteByIdInternalAsync(object id, CancellationToken cancellationToken)
		{
			if (id == null) throw new ArgumentNullException("id");
			cancellationToken.ThrowIfCancellationRequested();
			
			var bsonId = BsonValue.Create(id);

			// bsonId is typed as BsonValue, so overload resolution picks the private BsonValue
			// overload instead of recursing.
			return DeleteByIdInternalAsync(bsonId, cancellationToken);
		}

		protected Task<DeleteResult> DeleteInternalAsync(Expression<Func<TDtoModel, bool>> filter, CancellationToken cancellationToken)
		{
			return DeleteInternalAsync((FilterDefinition<TDtoModel>)filter, cancellationToken);
		}

        /// <summary>
        /// Deletes every matching document and returns the driver's DeleteResult; no change events
        /// are raised.
        /// </summary>
        protected async Task<DeleteResult> DeleteInternalAsync(FilterDefinition<TDtoModel> filter, CancellationToken cancellationToken)
        {
            if (filter == null) throw new ArgumentNullException(nameof(filter));
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                return await this.Collection
                    .DeleteManyAsync(filter, cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (MongoException ex)
            {
                // No models are attached, since the deleted documents are never loaded.
                var context = new ExceptionConvertContext(DatabaseOperation.DeleteBatch);
                throw this.ExceptionConverter.Convert(ex, context);
            }
        }

        /// <summary>
        /// Builds an id-only filter document and deletes at most one matching document.
        /// </summary>
        private Task<TModel> DeleteByIdInternalAsync(BsonValue bsonId, CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();

			var filter = new BsonDocument(IDElementName, bsonId);

			return DeleteOneInternalAsync(filter, cancellationToken);
		}

		/// <summary>
		/// Uses findOneAndDelete so the deleted document can be returned and announced.
		/// </summary>
		private async Task<TModel> DeleteOneInternalAsync(FilterDefinition<TDtoModel> filter, CancellationToken cancellationToken)
		{
			if (filter == null) throw new ArgumentNullException("filter");
			cancellationToken.ThrowIfCancellationRequested();

			try
			{
				var bsonModel = await Collection.FindOneAndDeleteAsync(filter, null, default(CancellationToken));
				// A null result means nothing matched; no event is raised and null is returned.
				if (bsonModel != null)
				{
					var resultModel = ConvertBack(bsonModel);
					var id = GetModelId(resultModel);

					this.RaiseDataStoreChanged(new DataStoreChangedEventArgs(DataStoreChangeAction.Delete, typeof(TModel), new object[] { id }));

					return resultModel;
				}
				return null;
			}
			catch (MongoException e)
			{
				var context = new ExceptionConvertContext(DatabaseOperation.Delete);
				throw ExceptionConverter.Convert(e, context);
			}
		}
		#endregion
		#region Save helpers

		/// <summary>
		/// Chooses insert or upsert by whether the model already has an id.
		/// </summary>
		protected Task<TModel> SaveInternalAsync(TModel model, CancellationToken cancellationToken)
		{
			if (model == null) throw new ArgumentNullException("model");
			cancellationToken.ThrowIfCancellationRequested();

			// Example: an int id of 0 or an empty string id counts as unset and leads to an
			// insert; any other id leads to an update with upsert.
			if (GetModelId(model).EqualsDefaultValue())
			{
				return InsertInternalAsync(model, cancellationToken);
			}
			else
			{
				return UpdateInternalAsync(model, upsert: true, cancellationToken: cancellationToken);
			}
        }

        #endregion


        #region Exception converter
        /// <summary>
        /// First access creates the converter, which in turn reads Collection.
        /// </summary>
        private MongoExceptionConverter<TModel, TDtoModel> ExceptionConverter => this.lazyExceptionConverter.Value;

		#endregion

		#region Conversion

		/// <summary>
		/// All TModel to TDtoModel mapping goes through the provider given to the constructor.
		/// </summary>
		private TDtoModel Convert(TModel model)
		{
			return mappingProvider.Convert(model);
		}

		/// <summary>
		/// Converts a stored DTO back into the model type returned to callers.
		/// </summary>
		private TModel ConvertBack(TDtoModel dtoModel)
		{
			return mappingProvider.ConvertBack(dtoModel);
		}

		#endregion

		/// <summary>
		/// The key member is resolved from TModel's type by ModelHelper.
		/// </summary>
		private Func<object, object> CreateGetModelIdDelegate()
		{
			return ModelHelper.CreateGetModelKeyDelegate(typeof(TModel));
		}

		/// <summary>
		/// Resolves the key member of TDtoModel the same way, for ids read from DTOs.
		/// </summary>
		private Func<object, object> CreateGetDtoModelIdDelegate()
		{
			return ModelHelper.CreateGetModelKeyDelegate(typeof(TDtoModel));
		}

		/// <summary>
		/// Returns null when no property is marked, which turns off version increments.
		/// </summary>
		private IMemberAccessor CreateVersionPropertyAccessorOrDefault()
		{
			var modelType = typeof(TDtoModel);
			var properties = ReflectionHelper
				.GetPropertiesWithAttribute<ResourceVersionAttribute>(modelType)
				;

			// At most one marked property is allowed per DTO type.
			switch (properties.Length)
			{
				case 0:
					return null;

				case 1:
					var prop = properties.First();
					// Only integral types can be incremented by the server-side update.
					if (prop.PropertyType.IsIntegral() == false)
						throw new InvalidOperationException("Version property is not integral type.");

					// Only the accessor's Name is used, as the field name passed to the increment.
					return MemberHelper.CreateAccessor(prop);

				default:
					// Several marked properties would make the increment target unclear, so the
					// type is rejected.
					throw new InvalidOperationException("Type '" + modelType.Name + "' contains more than one version property.");
			}
		}

		private object GetModelId(TModel model)
		{
			// Reading Value builds the delegate on first use.
			var func = lazyGetModelIdFunc.Value;
			return GetModelId(func, model);
		}

		private object GetDtoModelId(TDtoModel model)
		{
			// Reading Value builds the delegate on first use.
			var func = lazyGetDtoModelIdFunc.Value;
			return GetModelId(func, model);
		}

		private object GetModelId(Func<object, object> getIdDelegate, object model)
		{
			if (getIdDelegate == null) throw new ArgumentNullException("getIdDelegate");

			// The delegate receives the instance as object and returns its key value, boxed if
			// needed.
			var result = getIdDelegate(model);

			// check if string is empty
			if (result is string && result.Equals(string.Empty))
				result = null;

			return result;
		}

		private Converters.MongoExceptionConverter<TModel,TDtoModel> CreateExceptionConverter()
		{
			// The converter receives the collection and mapping provider used by this repository.
			return new Converters.MongoExceptionConverter<TModel,TDtoModel>(this.Collection, this.mappingProvider);
		}

		private IMongoCollection<TDtoModel> CreateCollection(string collectionName)
		{
			// Database comes from the base class, built from the MongoUrl passed to the
			// constructor.
			return Database.GetCollection<TDtoModel>(collectionName);
		}

        #region Lazy initialization

        /// <summary>
        /// Static fields of a generic class are separate for each closed TModel/TDtoModel pair and
        /// shared by all instances of that pair.
        /// </summary>
        private static object initializeLock = new object();
        private static bool initialized = false;

        /// <summary>
        /// Guards the configured flag against concurrent first reads of Collection.
        /// </summary>
        private static object configureLock = new object();
        /// <summary>
        /// Set after the first Configure call, so Configure runs at most once per TModel/TDtoModel
        /// pair in the process, even for different collection names.
        /// </summary>
        private static bool configured = false;

        private void InitializeInternal()
		{
			// Double-checking under the lock ensures Initialize runs once per type pair even when
			// threads race.
			lock (MongoRepositoryBase<TModel, TDtoModel>.initializeLock)
			{
				if (!MongoRepositoryBase<TModel, TDtoModel>.initialized)
				{
					this.Initialize();

					MongoRepositoryBase<TModel, TDtoModel>.initialized = true;
				}
			}
		}

		private void ConfigureInternal(IMongoCollection<TDtoModel> collection)
		{
			// The lock makes the check and the flag update atomic across repository instances.
			lock (MongoRepositoryBase<TModel, TDtoModel>.configureLock)
			{
				if (!MongoRepositoryBase<TModel, TDtoModel>.configured)
				{
					// The flag is set only after Configure returns, so if Configure throws, a
					// later first read of Collection by another instance will try again.
					this.Configure(collection);

					MongoRepositoryBase<TModel, TDtoModel>.configured = true;
				}
			}
		}

		#endregion
    }
}
