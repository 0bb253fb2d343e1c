/*
 * Sets up the BSON class map for KeyValue so that its Key property becomes the document id.
 * Because of this, the base class's id-based lookups and deletes reach documents by key.
 */
using MongoDB.Bson.Serialization;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Data.MongoDB.Models;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    // https://mongodb.github.io/mongo-csharp-driver/2.8/reference/bson/mapping/
    public sealed class KeyValueStorageRepository : KeyValueStorageBaseRepository, IKeyValueStorageRepository
    {
        #region Public Constructors

        public KeyValueStorageRepository(string connectionString, string collectionName)
            : base(connectionString, collectionName)
        {
        }

        #endregion

        #region Protected Methods

        protected override void Initialize()
        {
            BsonClassMapHelper.RegisterClassMapIfMissing<KeyValue>(cm =>
            {
                // AutoMap maps the members by convention first, and the line after it then
                // switches the id to Key.
                cm.AutoMap();
                cm.SetIdMember(cm.GetMemberMap(c => c.Key));
            });
        }

        #endregion
    }
}
