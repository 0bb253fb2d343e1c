using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.Data;
using System.Collections.Generic;




namespace CyroRex.Portos.POS.Modules.Api.Services.Data.Builders;

/// <summary>
/// Builds <see cref="CollectionPatch{TModel}"/> instances.
/// </summary>
/// <typeparam name="TModel">
/// The type of models contained in the patch.
/// </typeparam>
internal sealed class CollectionPatchBuilder<TModel> where TModel : IModel<string>
{
    /// <summary>
    /// The three lists accumulate across calls, so repeated Add calls append and duplicates are
    /// kept.
    /// </summary>
    private readonly List<TModel> added;
    private readonly List<TModel> updated;
    private readonly List<TModel> removed;

    public CollectionPatchBuilder()
    {
        added = new List<TModel>();
        updated = new List<TModel>();
        removed = new List<TModel>();
    }



    /// <summary>
    /// Adds the specified created models.
    /// </summary>
    public CollectionPatchBuilder<TModel> AddCreated(params TModel[] created)
    {
        // With params, a call with no arguments passes an empty array and adds nothing; passing a
        // null array throws from AddRange.
        added.AddRange(created);
        return this;
    }

    /// <summary>
    /// Adds the specified updated models.
    /// </summary>
    public CollectionPatchBuilder<TModel> AddUpdated(params TModel[] updated)
    {
        this.updated.AddRange(updated);
        return this;
    }

    /// <summary>
    /// Adds the specified removed models.
    /// </summary>
    public CollectionPatchBuilder<TModel> AddRemoved(params TModel[] removed)
    {
        this.removed.AddRange(removed);
        return this;
    }

    /// <summary>
    /// Creates a <see cref="CollectionPatch{TModel}"/> using models previously added to the builder.
    /// </summary>
    public CollectionPatch<TModel> Build()
    {
        // Empty lists become null, so an untouched builder yields a patch with all three parts
        // null, matching the single-action patches built from notifications.
        var addedModels = added.Count == 0 ? null : added;
        var updatedModels = updated.Count == 0 ? null : updated;
        var removedModels = removed.Count == 0 ? null : removed;
        // The live lists are handed over, so adding to the builder after Build can change a patch
        // that was already returned.
        return new CollectionPatch<TModel>(addedModels, updatedModels, removedModels);
    }
}
