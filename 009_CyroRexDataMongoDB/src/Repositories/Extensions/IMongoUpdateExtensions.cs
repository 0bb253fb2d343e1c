/*
 * Rewrites an update so that a version field is incremented instead of set. The field is removed
 * from the update's $set, and an $inc of 1 on that field is added.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Serializers;
using MongoDB.Driver;
using CyroRex.Data.MongoDB.Helpers;
using System;
using System.Collections.Generic;

namespace CyroRex.Data.MongoDB.Repositories.Extensions
{
    static class IMongoUpdateExtensions
    {
        private const string MongoSetOperator = "$set";

        public static UpdateDefinition<TDtoModel> IncrementDocumentVersion<TDtoModel>(
            this UpdateDefinition<TDtoModel> update,
            string elementName)
        {
            if (update == null)
            {
                throw new ArgumentNullException(nameof(update));
            }
            if (string.IsNullOrEmpty(elementName))
            {
                throw new ArgumentException("Element name can not be empty.", nameof(elementName));
            }

            object setObj;
            // Serializes the update definition object itself and reads its Document element. Only
            // definitions whose serialized form has that element work; others fail at this
            // indexer.
            var updateDoc = update.ToBsonDocument()["Document"].AsBsonDocument;

            if (updateDoc.ToDictionary().TryGetValue(MongoSetOperator, out setObj))
            {
                var builder = Builders<TDtoModel>.Update;

                var setDoc = (IDictionary<string, object>) setObj;
                // Removing the field keeps the update from setting and incrementing the same path
                // at once. For example, {$set: {Name: "a", Version: 3}} becomes {$set: {Name:
                // "a"}} plus {$inc: {Version: 1}}.
                setDoc.Remove(elementName);

                var setChangesDoc = new BsonDocument(setDoc);
                var setOp = new BsonDocument(MongoSetOperator, setChangesDoc);

                var incVerUpdate = new UpdateDefinitionBuilder<TDtoModel>().Inc(elementName, 1);
                // The result holds only the rebuilt $set and the $inc. Without a $set, the update
                // is returned unchanged and nothing is incremented.
                update = builder.Combine(setOp, incVerUpdate);
            }

            return update;
        }
    }
}
