using System;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models
{
    /// <summary>
    /// Difference between the server's copy (original) and the file's copy (new) of one model.
    /// A missing original means creation, a missing new copy deletion; with both present the
    /// subclass decides whether, and with which instance, the server copy is updated.
    /// </summary>
    internal abstract class Delta<TModel>
        where TModel : class
    {
        protected readonly TModel originalInstance;
        protected readonly TModel newInstance;
        protected readonly TModel instanceToUpdate;

        protected Delta(TModel originalInstance, TModel newInstance)
        {
            if (originalInstance is null && newInstance is null)
            {
                throw new ArgumentException("At least one model (original or new) must have value to compose delta.");
            }

            this.originalInstance = originalInstance;
            this.newInstance = newInstance;

            if (newInstance is null)
            {
                State = DeltaState.Deletion;
            }
            else if (originalInstance is null)
            {
                State = DeltaState.Creation;
            }
            else
            {
                instanceToUpdate = GetInstanceToUpdateOrDefault(originalInstance, newInstance);
                State = instanceToUpdate is null ? DeltaState.None : DeltaState.Update;
            }
        }

        /// <summary>
        /// Returns the instance to send as the update, or null when the two copies do not differ.
        /// </summary>
        protected abstract TModel GetInstanceToUpdateOrDefault(TModel originalInstance, TModel newInstance);

        public DeltaState State { get; }

        /// <summary>
        /// The model the delta is about: the new copy, or the original one for a deletion.
        /// </summary>
        public TModel Model => newInstance ?? originalInstance;
    }
}
