/*
 * Transforms change-set patches and applies them to observable-style collections, matching models
 * by the value of GetId. Apply removes first, then updates, then adds, and reports whether
 * anything changed. Versioned models are replaced only when newer; mergeable models are replaced
 * by the result of their Merge. The lookup helpers search a patch's updated or removed group by
 * id.
 */
using CyroRex.Data;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Merging;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public static class CollectionPatchExtensions
    {
        /// <summary>
        /// Maps each non-null group into a new list through the converter. A null group stays null,
        /// so a mapped patch keeps the same IsEmpty result.
        /// </summary>
        public static CollectionPatch<TNew> Map<TModel, TNew>(this CollectionPatch<TModel> self, Func<TModel, TNew> converter)
            where TModel : IModel
            where TNew : IModel
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (converter is null)
            {
                throw new ArgumentNullException(nameof(converter));
            }

            return new CollectionPatch<TNew>(
                added: self.Added?.Select(converter).ToList(),
                updated: self.Updated?.Select(converter).ToList(),
                removed: self.Removed?.Select(converter).ToList()
            );
        }

        public static bool ApplyToVersionedCollection<TModel>(this CollectionPatch<TModel> patch, Collection<TModel> collection)
            where TModel : IModel, IVersionedObject
        {
            if (patch is null)
            {
                throw new ArgumentNullException(nameof(patch));
            }

            if (collection is null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            // Every step ORs its result into this flag, so one effective change anywhere makes the
            // whole call return true.
            bool changed = false;

            if (!patch.IsEmpty)
            {
                // Removals run before updates and additions. A model listed both as removed and as
                // added therefore ends up in the collection.
                if (patch.Removed is not null)
                {
                    foreach (var model in patch.Removed)
                    {
                        changed |= RemoveByModelId(model, collection);
                    }
                }

                if (patch.Updated is not null)
                {
                    foreach (var model in patch.Updated)
                    {
                        changed |= ReplaceOrAddVersionedObject(model, collection);
                    }
                }

                // Added models also go through replace-or-add. An id that is already present is
                // therefore never appended twice; it can only be replaced by a newer version.
                if (patch.Added is not null)
                {
                    foreach (var model in patch.Added)
                    {
                        changed |= ReplaceOrAddVersionedObject(model, collection);
                    }
                }
            }

            return changed;
        }

        private static bool ReplaceOrAddVersionedObject<TModel>(TModel model, Collection<TModel> collection)
            where TModel : IModel, IVersionedObject
        {
            object? id = model.GetId();

            // An item whose id is null never matches, because the null-conditional yields null and
            // ?? false turns that into false.
            TModel? equivalentVersioned = collection
                .FirstOrDefault(i => i.GetId()?.Equals(id) ?? false);

            // No item has this id, so the model is appended and the call counts as a change.
            if (equivalentVersioned is null)
            {
                collection.Add(model);
                return true;
            }
            else
            {
                int index = collection.IndexOf(equivalentVersioned);

                // The existing entry is swapped only when IsNewerThan reports true. For example,
                // an existing entry at version 2 is replaced by version 3, but version 1 or 2
                // leaves the collection alone and returns false.
                bool newer = model.IsNewerThan(equivalentVersioned);
                if (newer)
                {
                    collection[index] = model;
                }

                return newer;
            }
        }

        /// <summary>
        /// Works the same way as ApplyToVersionedCollection, except that it merges with the
        /// existing entry instead of comparing versions.
        /// </summary>
        public static bool ApplyToMergeableCollection<TModel>(this CollectionPatch<TModel> patch, Collection<TModel> collection)
            where TModel : IModel, IMergeable<TModel>
        {
            if (patch is null)
            {
                throw new ArgumentNullException(nameof(patch));
            }

            if (collection is null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            bool changed = false;

            if (!patch.IsEmpty)
            {
                if (patch.Removed is not null)
                {
                    foreach (var model in patch.Removed)
                    {
                        changed |= RemoveByModelId(model, collection);
                    }
                }

                if (patch.Updated is not null)
                {
                    foreach (var model in patch.Updated)
                    {
                        changed |= MergeOrAddMergeableObject(model, collection);
                    }
                }

                if (patch.Added is not null)
                {
                    foreach (var model in patch.Added)
                    {
                        changed |= MergeOrAddMergeableObject(model, collection);
                    }
                }
            }

            return changed;
        }

        private static bool MergeOrAddMergeableObject<TModel>(TModel model, Collection<TModel> collection)
            where TModel : IModel, IMergeable<TModel>
        {
            object? id = model.GetId();

            TModel? equivalentMergeable = collection
                .FirstOrDefault(i => i.GetId()?.Equals(id) ?? false);

            if (equivalentMergeable is null)
            {
                collection.Add(model);
                return true;
            }
            else
            {
                TModel newMergeable = equivalentMergeable.Merge(model);

                // Merge signals that nothing changed by returning the existing instance itself.
                // Only a different reference is written back, and only then does the call count as
                // a change.
                bool changed = !ReferenceEquals(newMergeable, equivalentMergeable);
                if (changed)
                {
                    int index = collection.IndexOf(equivalentMergeable);
                    collection[index] = newMergeable;
                }

                return changed;
            }
        }

        /// <summary>
        /// Uses the same id matching as the add paths. The result is whatever RemoveFirstWhere
        /// reports, and it feeds the changed flag.
        /// </summary>
        private static bool RemoveByModelId<TModel>(TModel model, Collection<TModel> collection)
            where TModel : IModel
        {
            object? id = model.GetId();

            return collection.RemoveFirstWhere(i => i.GetId()?.Equals(id) ?? false);
        }

        public static bool TryGetUpdatedOrDeletedById<TModel>(this CollectionPatch<TModel> patch, object id, [NotNullWhen(true)] out TModel? model)
            where TModel : class, IModel
        {
            // The updated group takes priority, and the deleted group is searched only when
            // nothing is found there. When both fail, model is left null by the second lookup.
            return patch.TryGetUpdatedById(id, out model) || patch.TryGetDeletedById(id, out model);
        }

        public static bool TryGetUpdatedById<TModel>(this CollectionPatch<TModel> patch, object id, [NotNullWhen(true)] out TModel? model)
            where TModel : class, IModel
        {
            // A null Updated group yields null, and the method then returns false.
            model = patch.Updated?.FirstOrDefault(i => i.GetId()?.Equals(id) ?? false);

            return model is not null;
        }

        public static bool TryGetDeletedById<TModel>(this CollectionPatch<TModel> patch, object id, [NotNullWhen(true)] out TModel? model)
            where TModel : class, IModel
        {
            model = patch.Removed?.FirstOrDefault(i => i.GetId()?.Equals(id) ?? false);

            return model is not null;
        }
    }
}
