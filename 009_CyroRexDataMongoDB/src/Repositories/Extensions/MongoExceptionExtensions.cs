/*
 * Decides whether a driver write or command exception means a duplicate key. A write error is
 * judged by its server category and a command error by its numeric code.
 */
using MongoDB.Driver;
using CyroRex.Data.MongoDB.Helpers;
using System;

namespace CyroRex.Data.MongoDB.Repositories.Extensions
{
    static class MongoExceptionExtensions
    {
        public static bool IsDuplicateKeyException(this MongoWriteException self)
        {
            return self.WriteError.Category == ServerErrorCategory.DuplicateKey;
        }

        public static bool IsDuplicateKeyException(this MongoCommandException self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return MongoExceptionCodeHelper.IsDuplicateKeyErrorCode(self.Code);
        }
    }
}
