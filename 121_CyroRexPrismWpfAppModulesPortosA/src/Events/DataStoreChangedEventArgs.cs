/*
 * Immutable payload for a change to a stored model collection: the patch, the user identity behind
 * it, and whether it came from this side or from elsewhere.
 */
using CyroRex.Data;
using CyroRex.Portos.Core.Models.Security;
using System;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Events
{
    public sealed class DataStoreChangedEventArgs<TModel> where TModel : class, IModel
    {
        public DataStoreChangedEventArgs(CollectionPatch<TModel> collectionPatch, UserIdentity user, bool isLocalOrigin)
        {
            // The patch and the sender are both required, and a null for either throws at
            // construction.
            CollectionPatch = collectionPatch ?? throw new ArgumentNullException(nameof(collectionPatch));
            Sender = user ?? throw new ArgumentNullException(nameof(user));
            IsLocalOrigin = isLocalOrigin;
        }

        public CollectionPatch<TModel> CollectionPatch { get; }
        public UserIdentity Sender { get; }
        public bool IsLocalOrigin { get; }
        /// <summary>
        /// Always the negation of IsLocalOrigin, so exactly one of the two is true.
        /// </summary>
        public bool IsRemoteOrigin => IsLocalOrigin is false;
    }
}
