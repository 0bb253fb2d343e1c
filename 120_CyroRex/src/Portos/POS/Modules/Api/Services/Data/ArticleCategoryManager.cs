/*
 * Manages article categories through the Portos API by giving fetch, update and delete delegates
 * to the generic base manager, which is built with "articleCategories" store options. Each public
 * method passes its own private delegate to the matching base method. Each delegate gets the
 * article-categories API from portosClient and converts the returned DTOs to models.
 */
using Microsoft.Extensions.Logging;
using CyroRex.Data.Querying;
using CyroRex.Portos.ApiClient;
using CyroRex.Portos.ApiClient.Exceptions;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using Prism.Events;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data
{
	internal class ArticleCategoryManager : ManagerBase<ArticleCategory>, IArticleCategoryManager
	{
		private readonly IPortosClient portosClient;

		public ArticleCategoryManager(IPortosClient portosClient, IAuthManager authManager, IResourceNotificationClient notificationClient,
			IEventAggregator eventAggregator, ILoggerFactory loggerFactory)
			: base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory)
		{
			this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
		}

		/// <summary>
		/// The options come from a static method because the base constructor call runs before any
		/// instance member can be used.
		/// </summary>
		private static NotificationDataStoreOptions CreateNotificationDataStoreOptions()
		{
			return new NotificationDataStoreOptions("articleCategories");
		}

		public async Task<IReadOnlyList<ArticleCategory>> GetAllAsync(CancellationToken cancellationToken)
		{
			// An empty ArticleCategoryQuery is passed down to the delegate, which hands it to
			// ToQueryResult. Only the items are returned to the caller, and the rest of the query
			// result is dropped.
			var queryResult = await GetAllAsync(new ArticleCategoryQuery(), GetAllAsyncDelegate, cancellationToken).ConfigureAwait(false);
			return queryResult.Items;
		}

		private async Task<QueryResult<ArticleCategory>> GetAllAsyncDelegate(
			ArticleCategoryQuery query, CancellationToken cancellationToken)
		{
			// The API call takes no query, so each run of the delegate requests the whole category
			// list.
			var queryResultDto = await portosClient.GetArticleCategoriesApi()
				.GetAllAsync(cancellationToken).ConfigureAwait(false);

			return queryResultDto.ToQueryResult(query, i => i.ToModel());
		}

		public Task<ArticleCategory> CreateOrUpdateAsync(ArticleCategory articleCategory, CancellationToken cancellationToken)
		{
			return UpdateOrCreateAsync(articleCategory, UpdateOrCreateAsyncDelegate, cancellationToken);
		}

		private async Task<ArticleCategory> UpdateOrCreateAsyncDelegate(ArticleCategory model, CancellationToken cancellationToken)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));

			// An id is required because the write always goes through UpdateAsync keyed by that
			// id. A blank id raises InvalidOperationException, not ArgumentException.
			if (string.IsNullOrWhiteSpace(model.GetId()))
				throw new InvalidOperationException("The model key must not be null nor empty.");

			var articleDto = ArticleCategoryDto.Create(model);
			var api = portosClient.GetArticleCategoriesApi();

			try
			{
				var resultDto = await api.UpdateAsync(model.GetId(),
					articleDto, cancellationToken).ConfigureAwait(false);

				return resultDto.ToModel();
			}
			catch (ApiValidationResponseException e)
			{
				// Validation failures are rethrown as the exception that FlattenMessage returns.
				throw e.FlattenMessage();
			}
		}
		public Task<ArticleCategory> DeleteByLabelAsync(string label, CancellationToken cancellationToken)
		{
			// The label is passed on as the key used for deletion.
			return DeleteByIdAsync(label, DeleteAsyncDelegate, cancellationToken);
		}

		private async Task<ArticleCategory> DeleteAsyncDelegate(string key, CancellationToken cancellationToken)
		{
			// A blank key is rejected before any API call is made.
			if (string.IsNullOrWhiteSpace(key))
				throw new ArgumentException($"'{nameof(key)}' cannot be null or whitespace", nameof(key));

			var api = portosClient.GetArticleCategoriesApi();

			try
			{
				var resultDto = await api.DeleteAsync(key, cancellationToken).ConfigureAwait(false);
				return resultDto.ToModel();
			}
			catch (ApiResponseException e) when (e.HttpResponseMessage.StatusCode == HttpStatusCode.NotFound)
			{
				// A 404 from the API yields null instead of an exception. Other
				// ApiResponseException errors propagate to the caller.
				return null;
			}
		}
	}
}
