/*
 * Turns a resource-change notification into a CollectionPatch. The notification's action picks
 * which one of the patch's added, updated or removed slots receives the payload's resources.
 */
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.Collections.Extensions;
using CyroRex.Data;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Models;
using System;
using System.Collections.Generic;


namespace CyroRex.Portos.POS.Modules.Api.Services.Data.Extensions;
internal static class ResourceChangedNotificationPayloadExtensions
{
    public static CollectionPatch<TModel> ToCollectionPatch<TModel>(this ResourceChangedNotificationPayload<TModel> payload) where TModel : class, IModel, IResource
    {
        if (payload == null)
        {
            throw new ArgumentNullException(nameof(payload));
        }

        IReadOnlyList<TModel> modelList = payload.Resources ?? throw new InvalidOperationException("Notification payload resources expected not to be null.");
        var modelCollection = modelList.ToReadOnlyCollection();
        // The whole resource list goes into exactly one position. For example, an Updated payload
        // with two models gives (null, list, null). Any other action value throws instead of
        // producing an empty patch.
        return payload.ResourceAction switch
        {
            Portos.Core.Events.ResourceChangeAction.Created => new CollectionPatch<TModel>(modelCollection, null, null),
            Portos.Core.Events.ResourceChangeAction.Updated => new CollectionPatch<TModel>(null, modelCollection, null),
            Portos.Core.Events.ResourceChangeAction.Deleted => new CollectionPatch<TModel>(null, null, modelCollection),
            _ => throw new NotImplementedException("Unknown resource change action."),
        };
    }
}
