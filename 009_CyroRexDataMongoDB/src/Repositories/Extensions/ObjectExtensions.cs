/*
 * Builds a $set update that overwrites every serialized field of a model except _id. Also offers
 * small projection helpers that apply a function to a value, one of which returns early on null.
 */
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using System;

namespace CyroRex.Data.MongoDB.Repositories.Extensions
{
    static class ObjectExtensions
    {
        public static UpdateDefinition<TModel> ToMongoUpdate<TModel>(
            this TModel model,
            MongoCollectionSettings settings)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            var type = typeof(TModel);
            // The serializer comes from the static type TModel, not from the model's runtime type.
            var serializer = BsonSerializer.LookupSerializer(type);

            var bsonDocument = new BsonDocument();
            // Uses the collection's Guid representation, so Guid fields are written the way the
            // collection's settings specify.
            var writerSettings = new BsonDocumentWriterSettings { GuidRepresentation = settings.GuidRepresentation };

            using (var writer = new BsonDocumentWriter(bsonDocument, writerSettings))
            {
                var context = BsonSerializationContext.CreateRoot(writer);
                // Serializes as the nominal type, with the id written first.
                var args = new BsonSerializationArgs(type, true, true);
                serializer.Serialize(context, args, model);
            }

            // _id is left out so the update never writes the identifier. For example, {_id: 1,
            // Name: "a", Age: 5} becomes {$set: {Name: "a", Age: 5}}.
            bsonDocument.Remove("_id");
            return new BsonDocument("$set", bsonDocument);
        }

        /// <summary>
        /// Projects from one type to another given types.
        /// </summary>
        /// <returns>Projected value.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="projectionFunc"/> is null.</exception>
        public static TProjectTo Project<TProjectFrom, TProjectTo>(
            this TProjectFrom from,
            Func<TProjectFrom, TProjectTo> projectionFunc)
        {
            if (projectionFunc == null)
            {
                throw new ArgumentNullException(nameof(projectionFunc));
            }

            // A null value of from is passed to the function as is.
            return projectionFunc(from);
        }

        /// <summary>
        /// Projects from one type to another given types.
        /// </summary>
        /// <returns>Projected value or null if <paramref name="from"/> is null.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="projectionFunc"/> is null.</exception>
        public static TProjectTo ProjectIfNotNull<TProjectFrom, TProjectTo>(
            this TProjectFrom from,
            Func<TProjectFrom, TProjectTo> projectionFunc)
            where TProjectTo : class
        {
            if (from == null)
            {
                // This returns before projectionFunc is checked, so a null from with a null
                // function gives null rather than throwing.
                return null;
            }

            return from.Project(projectionFunc);
        }
    }
}
