using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.Infrastructure.Models.Synchronization;

namespace CyroRex.Portos.Link.ExportModules.Plus.Csv.Models
{
	/// <summary>
	/// An article category named by a product of the CSV file; only a missing one is created.
	/// </summary>
	class PartialArticleCategory : IPartial<ArticleCategory>
	{
		public PartialArticleCategory (string label) => Label = label;

		public string Label { get; }

		/// <summary>
		/// Returns false and touches nothing when the label already matches; otherwise the
		/// description is set to the label too. The == comparison is ordinal and case-sensitive, so
		/// "Food" and "food" are different labels.
		/// </summary>
		public bool BindTo (ArticleCategory instance)
		{
			if (instance.Label == Label)
				return false;
			instance.Label = Label;
			instance.Description = Label;
			return true;
		}
	}

	/// <summary>
	/// A stock named by a product of the CSV file; only a missing one is created.
	/// </summary>
	class PartialStock : IPartial<Stock>
	{
		public PartialStock (string name) => Name = name;

		public string Name { get; }

		/// <summary>
		/// As for categories, an equal name leaves the stock alone, and a new name also becomes its
		/// description.
		/// </summary>
		public bool BindTo (Stock instance)
		{
			if (instance.Name == Name)
				return false;
			instance.Name = Name;
			instance.Description = Name;
			return true;
		}
	}

	/// <summary>
	/// An order endpoint named by a product of the CSV file; a missing one is created inactive and
	/// generic, as the XLS and DBF imports create them.
	/// </summary>
	class PartialOrderEndpoint : IPartial<OrderEndpoint>
	{
		public PartialOrderEndpoint (string name) => Name = name;

		public string Name { get; }

		/// <summary>
		/// A new name also resets the address, settings and type and deactivates the endpoint. An
		/// equal name changes nothing.
		/// </summary>
		public bool BindTo (OrderEndpoint instance)
		{
			if (instance.Name == Name)
				return false;
			instance.Name = Name;
			instance.Address = string.Empty;
			instance.IsActive = false;
			instance.Settings = new OrderEndpointSettings ();
			instance.Type = "Generic";
			return true;
		}
	}

	class ArticleCategoryDelta : Delta<ArticleCategory>
	{
		public ArticleCategoryDelta (ArticleCategory originalInstance, ArticleCategory newInstance, bool isModelChanged)
			: base (originalInstance, newInstance, isModelChanged) { }

		/// <summary>
		/// Only a creation is sent to the server. An existing category is never updated from the
		/// CSV file.
		/// </summary>
		public async Task ApplyAsync (ArticleCategoryApiClient api, CancellationToken cancellationToken)
		{
			if (State == DeltaState.Creation)
				await api.Create (ArticleCategoryDto.Create (NewInstance), cancellationToken).ConfigureAwait (false);
		}
	}

	class StockDelta : Delta<Stock>
	{
		public StockDelta (Stock originalInstance, Stock newInstance, bool isModelChanged)
			: base (originalInstance, newInstance, isModelChanged) { }

		/// <summary>
		/// Like categories, only a missing stock is created, and existing ones are left as they
		/// are.
		/// </summary>
		public async Task ApplyAsync (StockApiClient api, CancellationToken cancellationToken)
		{
			if (State == DeltaState.Creation)
				await api.Create (StockDto.Create (NewInstance), cancellationToken).ConfigureAwait (false);
		}
	}

	class OrderEndpointDelta : Delta<OrderEndpoint>
	{
		public OrderEndpointDelta (OrderEndpoint originalInstance, OrderEndpoint newInstance, bool isModelChanged)
			: base (originalInstance, newInstance, isModelChanged) { }

		/// <summary>
		/// Only creations are sent, so an existing endpoint keeps its address, type and activity.
		/// </summary>
		public async Task ApplyAsync (OrderEndpointApiClient api, CancellationToken cancellationToken)
		{
			if (State == DeltaState.Creation)
				await api.Create (OrderEndpointDto.Create (NewInstance), cancellationToken).ConfigureAwait (false);
		}
	}

	/// <summary>
	/// Existing categories stay as they are (no change); a missing one becomes a creation.
	/// </summary>
	class ArticleCategoryDeltaCollection : DeltaCollection<ArticleCategoryDelta, PartialArticleCategory, ArticleCategory>
	{
		public ArticleCategoryDeltaCollection (IReadOnlyCollection<ArticleCategory> models) : base (models) { }

		/// <summary>
		/// The first model with the same label wins, compared ordinally and case-sensitively. A
		/// match yields a delta with the same instance on both sides and no model change. A miss
		/// yields a new category bound from the partial, with no original.
		/// </summary>
		protected override ArticleCategoryDelta CreateDelta (PartialArticleCategory partial)
		{
			var existing = models.FirstOrDefault (i => i.Label == partial.Label);
			if (existing != null)
				return new ArticleCategoryDelta (existing, existing, false);
			var model = new ArticleCategory ();
			partial.BindTo (model);
			return new ArticleCategoryDelta (null, model, true);
		}
	}

	class StockDeltaCollection : DeltaCollection<StockDelta, PartialStock, Stock>
	{
		public StockDeltaCollection (IReadOnlyCollection<Stock> models) : base (models) { }

		protected override StockDelta CreateDelta (PartialStock partial)
		{
			// Same rule as categories: the first stock with an equal name is kept unchanged, and
			// otherwise a new one is created.
			var existing = models.FirstOrDefault (i => i.Name == partial.Name);
			if (existing != null)
				return new StockDelta (existing, existing, false);
			var model = new Stock ();
			partial.BindTo (model);
			return new StockDelta (null, model, true);
		}
	}

	class OrderEndpointDeltaCollection : DeltaCollection<OrderEndpointDelta, PartialOrderEndpoint, OrderEndpoint>
	{
		public OrderEndpointDeltaCollection (IReadOnlyCollection<OrderEndpoint> models) : base (models) { }

		protected override OrderEndpointDelta CreateDelta (PartialOrderEndpoint partial)
		{
			// The first endpoint with an equal name is kept, and otherwise a new inactive generic
			// one is created.
			var existing = models.FirstOrDefault (i => i.Name == partial.Name);
			if (existing != null)
				return new OrderEndpointDelta (existing, existing, false);
			var model = new OrderEndpoint ();
			partial.BindTo (model);
			return new OrderEndpointDelta (null, model, true);
		}
	}
}
