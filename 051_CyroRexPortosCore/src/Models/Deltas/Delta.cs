/*
 * Base for a before/after pair of one entity, where a missing original means the entity was
 * created and a missing instance means it was deleted. GetResourceChangeAction maps that state to
 * a change action.
 */
using System;
using CyroRex.Portos.Core.Events;

namespace CyroRex.Portos.Core.Models.Deltas
{
	public abstract class Delta<T> where T : class
	{
		protected Delta(T instance, T originalInstance)
		{
			// Rejecting a pair where both are null means one of the three states always holds, so
			// the final throw in GetResourceChangeAction is never reached for an instance built
			// here.
			if (instance == null && originalInstance == null)
				throw new ArgumentNullException("At least one instance parameter must be non null to create delta.");

			this.Instance = instance;
			this.OriginalInstance = originalInstance;
		}

		public T OriginalInstance { get; }
		public T Instance { get; }

		public bool IsNew => this.OriginalInstance == null && this.Instance != null;
		public bool IsDeleted => this.OriginalInstance != null && this.Instance == null;
		public bool IsUpdated => this.OriginalInstance != null && this.Instance != null;

		public ResourceChangeAction GetResourceChangeAction()
		{
			if (this.IsNew)
				return ResourceChangeAction.Created;

			if (this.IsUpdated)
				return ResourceChangeAction.Updated;

			if (this.IsDeleted)
				return ResourceChangeAction.Deleted;

			throw new InvalidOperationException("Cannot determine resource change action.");
		}
	}
}
