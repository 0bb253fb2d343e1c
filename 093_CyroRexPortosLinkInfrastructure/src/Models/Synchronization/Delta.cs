/*
 * Base for a change record between an original and a new model instance. The constructor derives
 * the change kind from which side is null and from the caller's changed flag.
 */
using System;

namespace CyroRex.Portos.Link.Infrastructure.Models.Synchronization
{
    public abstract class Delta<TModel>
    {
        protected Delta(TModel originalInstance, TModel newInstance, bool isModelChanged)
        {
            OriginalInstance = originalInstance;
            NewInstance = newInstance;

            // Both sides null is rejected because no state can be derived. The properties are
            // assigned before this check, but the object is never handed out.
            if (originalInstance is null && newInstance is null)
            {
                throw new ArgumentException("At least one model (original or new) must have value to compose delta.");
            }

            if (newInstance is null)
            {
                this.State = DeltaState.Deletion;  // deletion
            }
            else if (originalInstance is null)
            {
                this.State = DeltaState.Creation;  // creation 
            }
            else
            {
                // The changed flag matters only when both instances exist. With one side null it
                // is ignored, e.g. a null original plus true still gives Creation.
                this.State = isModelChanged
                    ? DeltaState.Update            // update
                    : DeltaState.None;             // no changes
            }
        }

        public DeltaState State { get; }

        public TModel OriginalInstance { get; }

        public TModel NewInstance { get; }
    }
}
