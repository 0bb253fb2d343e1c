/*
 * Turns MongoDB driver exceptions into the storage layer's exceptions. Convert picks a result by
 * exception type: bulk failures made only of duplicate keys become one StorageException holding a
 * DuplicateKeyException per failed item, single duplicate-key errors become a
 * DuplicateKeyException for the context's first model, and anything else is wrapped with a message
 * chosen by operation. Key names are found by parsing the index name from the server message and
 * reading that index's key document from the collection. Each key path is then mapped to member
 * names through the BSON class map, and finally through the mapping provider.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using CyroRex.Data.Exceptions;
using CyroRex.Data.MongoDB.Extensions;
using CyroRex.Data.MongoDB.Helpers;
using CyroRex.Data.MongoDB.Repositories.Extensions;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.Reflection.Extensions;

namespace CyroRex.Data.MongoDB.Converters
{
	[ExcludeFromCodeCoverage]
	internal sealed class MongoExceptionConverter<TModel, TDtoModel>
		where TModel : class
		where TDtoModel : class
	{
		private readonly IMongoCollection<TDtoModel> collection;
		private readonly ITypePairMappingProvider<TModel, TDtoModel> mappingProvider;

		public MongoExceptionConverter(IMongoCollection<TDtoModel> collection, ITypePairMappingProvider<TModel, TDtoModel> mappingProvider)
		{
			if (collection == null)
			{
				throw new ArgumentNullException(nameof(collection));
			}

			if (mappingProvider == null)
			{
				throw new ArgumentNullException(nameof(mappingProvider));
			}

			this.collection = collection;
			this.mappingProvider = mappingProvider;
		}

		/// <summary>
		/// Wraps the driver error without inspecting it; only the operation decides the message.
		/// </summary>
		public StorageException Convert(DatabaseOperation operation, MongoException ex)
		{
			var errorMessage = GetErrorMessage(operation);
			return new StorageException(errorMessage, ex);
		}

		/// <summary>
		/// The duplicate-key paths read context.Models, so contexts for operations that can hit a
		/// unique index must be built with models.
		/// </summary>
		public Exception Convert(MongoException ex, ExceptionConvertContext context)
		{
			if (ex == null)
			{
				throw new ArgumentNullException(nameof(ex));
			}

			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			Exception output = null;

			var errorMessage = GetErrorMessage(context.Operation);

			// Bulk writes are tested first. They are mapped only when models are present and every
			// write error is a duplicate key; otherwise the driver error is wrapped as is.
			if (ex is MongoBulkWriteException && context.Models != null
				&& ((MongoBulkWriteException)ex).WriteErrors.All(e => e.Category == ServerErrorCategory.DuplicateKey))
			{
				IReadOnlyList<BulkWriteError> writeErrors = ((MongoBulkWriteException)ex).WriteErrors;
				var resultErrors = new List<DuplicateKeyException>();
				// error.Index is the failed write's position in the submitted batch, so Models
				// must keep the batch order. For example, with three models where the second is a
				// duplicate, Index 1 selects Models[1].
				for (int i = 0; i < writeErrors.Count(); i++)
				{
					var error = writeErrors[i];
					var model = context.Models[error.Index];
					var resultError = CreateDuplicateKeyException(model, error, ex);

					resultErrors.Add(resultError);
				}
				// All per-item duplicate errors travel together as inner exceptions of one
				// StorageException.
				output = new StorageException(errorMessage, resultErrors);
			}
			else if (ex is MongoDuplicateKeyException)
			{
				var model = context.Models.First();
				var mongoDuplicateKeyException = (MongoDuplicateKeyException)ex;
				output = CreateDuplicateKeyException(model, mongoDuplicateKeyException);
			}
			else if (ex is MongoWriteException)
			{
				var mongoWriteException = (MongoWriteException)ex;
				// A write error of another category leaves output null and falls through to the
				// generic wrap below.
				if (mongoWriteException.IsDuplicateKeyException())
				{
					var model = context.Models.First();
					output = CreateDuplicateKeyException(model, mongoWriteException);
				}
			}
			else if (ex is MongoCommandException)
			{
				var mongoCommandException = (MongoCommandException)ex;
				if (mongoCommandException.IsDuplicateKeyException())
				{
					var model = context.Models.First();
					output = CreateDuplicateKeyException(model, mongoCommandException);
				}
			}

			// Reached for non-duplicate write or command errors, for bulk errors without models or
			// with any non-duplicate entry, and for every other exception type.
			if (output == null)
			{
				output = new StorageException(errorMessage, ex);
			}

			return output;
		}

		#region Helper methods

		/// <summary>
		/// An operation without a case throws NotImplementedException, so each new
		/// DatabaseOperation value needs a message here.
		/// </summary>
		private static string GetErrorMessage(DatabaseOperation operation)
		{
			switch (operation)
			{
				case DatabaseOperation.Count:
					return "Count operation failed.";
				case DatabaseOperation.Find:
					return "Find operation failed.";
				case DatabaseOperation.FindAll:
					return "Find all operation failed.";
				case DatabaseOperation.Insert:
					return "Insert operation failed.";
				case DatabaseOperation.Update:
					return "Update operation failed.";
				case DatabaseOperation.Delete:
					return "Delete operation failed.";
				case DatabaseOperation.InsertBatch:
					return "Insert batch operation failed.";
				case DatabaseOperation.UpdateBatch:
					return "Update batch operation failed.";
				case DatabaseOperation.DeleteBatch:
					return "Delete batch operation failed.";
				default:
					break;
			}

			throw new NotImplementedException();
		}

		/// <summary>
		/// Each per-item exception gets the whole bulk exception as its inner exception.
		/// </summary>
		private DuplicateKeyException CreateDuplicateKeyException(object model, BulkWriteError error, Exception innerException)
		{
			var duplicateKeyNames = GetDuplicateKeyNames(error, this.collection);
			var mappedDuplicateKeyNames = this.mappingProvider.MapMemberNames(duplicateKeyNames, true).ToArray();

			return new DuplicateKeyException(model, mappedDuplicateKeyNames, innerException);
		}

		private DuplicateKeyException CreateDuplicateKeyException(object model, MongoCommandException ex)
		{
			var duplicateKeyNames = GetDuplicateKeyNames(ex, this.collection);
			var mappedDuplicateKeyNames = this.mappingProvider.MapMemberNames(duplicateKeyNames, true).ToArray();

			return new DuplicateKeyException(model, mappedDuplicateKeyNames, ex);
		}

		private DuplicateKeyException CreateDuplicateKeyException(object model, MongoWriteException ex)
		{
			var duplicateKeyNames = GetDuplicateKeyNames(ex, this.collection);
			var mappedDuplicateKeyNames = this.mappingProvider.MapMemberNames(duplicateKeyNames, true).ToArray();

			return new DuplicateKeyException(model, mappedDuplicateKeyNames, ex);
		}

		private static string[] GetDuplicateKeyNames<T>(BulkWriteError error, IMongoCollection<T> collection)
		{
			// Converted to WriteError so bulk and single write errors share the category check and
			// the message parsing.
			return GetDuplicateKeyNames((WriteError)error, collection);
		}

		private static string[] GetDuplicateKeyNames<T>(WriteError error, IMongoCollection<T> collection)
		{

			if (error == null)
			{
				throw new ArgumentNullException(nameof(error));
			}

			// Convert only calls this after confirming a duplicate-key category, so this guards
			// other callers.
			if (error.Category != ServerErrorCategory.DuplicateKey)
			{
				throw new ArgumentException("Error is not duplicate key error.", nameof(error));
			}

			return ParseDuplicateKeyNamesFromErrorMessage<T>(error.Message, collection);
		}

		private static string[] GetDuplicateKeyNames<T>(MongoWriteException ex, IMongoCollection<T> collection)
		{
			return GetDuplicateKeyNames(ex.WriteError, collection);
		}

		private static string[] GetDuplicateKeyNames<T>(MongoCommandException ex, IMongoCollection<T> collection)
		{
			if (ex == null)
			{
				throw new ArgumentNullException(nameof(ex));
			}
			if (!ex.IsDuplicateKeyException())
			{
				throw new ArgumentException("Provided exception is not duplicate key exception.", nameof(ex));
			}

			// Prefers the "err" field of the server's command result and falls back to the
			// exception message when that field is absent.
			return ParseDuplicateKeyNamesFromErrorMessage<T>(GetErrorMessageOrDefault(ex.Result) ?? ex.Message, collection);
		}

		private static string[] ParseDuplicateKeyNamesFromErrorMessage<T>(string errorMessage, IMongoCollection<T> collection)
		{
			if (MongoErrorMessageParseHelper.TryParseIndexName(errorMessage, out string indexName))
			{
				return ParseDuplicateKeyNamesFromIndex(indexName, collection);
			}
			else
			{
				// This exception escapes Convert itself instead of being wrapped as a
				// StorageException.
				throw new NotSupportedException("Unable to determine index key name. Unexpected database response format.");
			}
		}

		/// <summary>
		/// Maps a stored element path to member names segment by segment, recursing into the member
		/// type's class map. For example, "addr.zip" maps "addr" to Address, then looks up
		/// Address's map and maps "zip" to ZipCode, giving "Address.ZipCode".
		/// </summary>
		private static string MapMemberElementPath(BsonClassMap classMap, string elementPath)
		{
			if (classMap == null)
			{
				throw new ArgumentNullException(nameof(classMap));
			}

			if (string.IsNullOrEmpty(elementPath))
			{
				throw new ArgumentException($"Value can not be empty.", nameof(elementPath));
			}

			var elementSplitted = elementPath.Split('.');
			var element = elementSplitted[0];
			var member = classMap.GetMemberMapForElement(element);

			if (member == null)
			{
				throw new InvalidOperationException($"Member map was not found for '{element}' on {classMap.ClassType}.");
			}

			string result = member.MemberName;
			if (elementSplitted.Length > 1)
			{
				var memberClassMap = BsonClassMap.LookupClassMap(member.MemberType);
				var childrenPath = string.Join(".", elementSplitted.Skip(1));
				var mappedChildrenElementPath = MapMemberElementPath(memberClassMap, childrenPath);
				result += "." + mappedChildrenElementPath;
			}

			return result;
		}

		private static string[] ParseDuplicateKeyNamesFromIndex<T>(string indexName, IMongoCollection<T> collection)
		{
			var indexInfo = collection.Indexes.GetIndexByName(indexName);
			var classMap = BsonClassMapHelper.LookupClassMap<T>();

			var result = new List<string>();
			// The key document's field names are the indexed element paths; their values, such as
			// the sort direction, are ignored.
			foreach (var indexKey in indexInfo["key"].AsBsonDocument)
			{
				string mappedKeyElement;
				if (classMap != null)
				{
					mappedKeyElement = MapMemberElementPath(classMap, indexKey.Name);
				}
				else
				{
					// Without a class map the stored element name is returned unchanged.
					mappedKeyElement = indexKey.Name;
				}

				result.Add(mappedKeyElement);
			}

			return result.ToArray();
		}

		private static string GetErrorMessageOrDefault(BsonDocument result)
		{
			if(result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			if (result.TryGetElement("err", out var errorElement))
			{
				// AsString throws InvalidCastException if the field is present but not a string.
				return errorElement.Value.AsString;
			}

			return null;
		}

		#endregion
	}
}
