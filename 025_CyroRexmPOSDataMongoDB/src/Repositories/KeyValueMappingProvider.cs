/*
 * Provides the default type-pair mapping for KeyValue without adding any custom rules.
 */
using CyroRex.mPOS.Data.MongoDB.Models;

using CyroRex.Data.MongoDB.Mapping;

namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    internal sealed class KeyValueMappingProvider : DefaultTypePairMappingProvider<KeyValue>
    {
    }
}
