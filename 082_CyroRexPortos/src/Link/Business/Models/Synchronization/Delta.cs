/*
 * Pairs an original and a new model instance and derives State from them once, in the constructor.
 */
using CyroRex.Portos.Link.Business.Models.Synchronization;
using System;

namespace CyroRex.Portos.Link.Business.Models.Synchronization
{
	public abstract class Delta<TModel>
	{
		protected Delta(TModel? originalInstance, TModel? newInstance, bool isModelChanged)
		{
			OriginalInstance = originalInstance;
			NewInstance = newInstance;

			if (originalInstance is null && newInstance is null)
				throw new ArgumentException("At least one model (original or new) must have value to compose delta.");

			// Order of checks: both null throws; a null new instance means Deletion; a null
			// original means Creation. Otherwise isModelChanged picks Update or None.
			if (newInstance is null)
			{
				State = DeltaState.Deletion;
				return;
			}

			if (originalInstance is null)
			{
				State = DeltaState.Creation;
				return;
			}

			State = isModelChanged == true ? DeltaState.Update : DeltaState.None;
		}

		public DeltaState State { get; }

		public TModel? OriginalInstance { get; }
		public TModel? NewInstance { get; }
	}
}
