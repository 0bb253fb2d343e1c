/*
 * Turns incoming partial records into deltas against a fixed set of existing models. For each
 * partial, a subclass picks a matching existing model. The match is deep-cloned, or the factory
 * makes a new model, and the partial is bound onto that copy rather than onto the existing model.
 * The subclass then wraps the original, the new model and the change flag into a delta. Deltas are
 * exposed as a read-only list in insertion order.
 */
using CyroRex.Collections.Extensions;
using CyroRex.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace CyroRex.Portos.Link.Business.Models.Synchronization
{
	public abstract class DeltaCollection<TDelta, TModel, TPartial> : IReadOnlyList<TDelta>
		where TDelta : Delta<TModel>
		where TModel : class, IDeepCloneable<TModel>
		where TPartial : class, IPartial<TModel>
	{
		private readonly IList<TDelta> items;

		protected readonly IReadOnlyCollection<TModel> models;
		private readonly IFactory<TModel> modelFactory;

		public DeltaCollection(IReadOnlyCollection<TModel> models, IFactory<TModel> modelFactory)
		{
			this.models = models ?? throw new ArgumentNullException(nameof(models));
			this.modelFactory = modelFactory ?? throw new ArgumentNullException(nameof(modelFactory));
			this.items = new List<TDelta>();
		}

		public void MarkAllForDelete()
		{
			// Adds one delta per existing model, with that model as original and no partial or new
			// model, which the Delta constructor turns into Deletion. Calling this twice, or
			// alongside Add, gives several deltas for the same model.
			items.AddRange(models.Select(i => CreateDelta(default, i, default, false)));
		}

		public bool ContainsPendingItem() => items.Any(i => i.State != DeltaState.None);

		public void AddRange(IReadOnlyList<TPartial> partials)
		{
			for (int i = 0; i < partials.Count; i++)
			{
				try
				{
					var partial = partials[i];
					Add(partial);
				}
				catch (Exception ex)
				{
					// Wraps the failure with the 1-based position and the total, so the third of
					// ten partials is reported as 3 of 10. Deltas added before the failure stay in
					// the list.
					throw new InvalidOperationException(
						$"Spracovanie záznamu číslo {i + 1} z {partials.Count} zlyhalo.", ex);
				}
			}
		}

		public void Add(TPartial partial)
		{
			if (partial is null)
				throw new ArgumentNullException(nameof(partial));

			var delta = CreateDelta(partial);
			items.Add(delta);
		}

		private TDelta CreateDelta(TPartial partial)
		{
			TModel newModel;

			if (TryGetBindingTarget(models, partial, out TModel? target))
			{
				newModel = target.DeepClone();
			}
			else
			{
				newModel = CreateNewModel();
			}

			var isModelChanged = BindPartialToModel(partial, newModel);

			return CreateDelta(partial, target, newModel, isModelChanged);
		}

		protected virtual TModel CreateNewModel() => modelFactory.Create();

		protected virtual bool BindPartialToModel(TPartial partial, TModel model) => partial.BindTo(model);

		protected abstract bool TryGetBindingTarget(IReadOnlyCollection<TModel> candidates, TPartial partial,
			[NotNullWhen(true)] out TModel? target);

		#region IReadOnlyList

		protected abstract TDelta CreateDelta(TPartial partial, TModel? originalModel, TModel? newModel,
			bool isModelChanged);

		public int Count => items.Count;

		public TDelta this[int index] => items[index];

		public IEnumerator<TDelta> GetEnumerator() => items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		#endregion
	}
}
