/*
 * Describes a set of changes to a model collection as three optional groups: added, updated and
 * removed. Any group may be null, and IsEmpty counts a null group and an empty group alike. The
 * factory helpers build a patch with exactly one group filled and the other two null.
 */
using CyroRex.Data;
using System.Collections.Generic;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public class CollectionPatch<TModel>
        where TModel : IModel
    {
        public CollectionPatch(
            IReadOnlyCollection<TModel>? added = null,
            IReadOnlyCollection<TModel>? updated = null,
            IReadOnlyCollection<TModel>? removed = null
        )
        {
            Added = added;
            Updated = updated;
            Removed = removed;
        }

        public IReadOnlyCollection<TModel>? Added { get; }

        public IReadOnlyCollection<TModel>? Updated { get; }

        public IReadOnlyCollection<TModel>? Removed { get; }
        /// <summary>
        /// Empty is true for the shared Empty instance and also for FromAdded() called with no
        /// arguments, because that group is then an array with Count 0.
        /// </summary>
        public bool IsEmpty =>
            (Added is null || Added.Count == 0) &&
            (Updated is null || Updated.Count == 0) &&
            (Removed is null || Removed.Count == 0);

        /// <summary>
        /// One shared instance with all three groups null, and the patch has no setters.
        /// </summary>
        public static readonly CollectionPatch<TModel> Empty = new CollectionPatch<TModel>();

        public static CollectionPatch<TModel> FromAdded(params TModel[] models) =>
            new CollectionPatch<TModel>(added: models);

        public static CollectionPatch<TModel> FromUpdated(params TModel[] models) =>
            new CollectionPatch<TModel>(updated: models);

        public static CollectionPatch<TModel> FromRemoved(params TModel[] models) =>
            new CollectionPatch<TModel>(removed: models);
    }
}
