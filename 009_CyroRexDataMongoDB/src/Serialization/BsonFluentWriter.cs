/*
 * Holds the BSON writer and the target object shared by fluent writers; subclasses reach the
 * writer through the protected Writer property.
 */
namespace CyroRex.Data.MongoDB.Serialization {
    using global::MongoDB.Bson.IO;

    public abstract class BsonFluentWriter {
        private readonly IBsonWriter writer;
        private readonly object document;

        public BsonFluentWriter(IBsonWriter writer, object document) {
            this.writer = writer;
            this.document = document;
        }

        protected IBsonWriter Writer {
            get { return writer; }
        }
    }
}
