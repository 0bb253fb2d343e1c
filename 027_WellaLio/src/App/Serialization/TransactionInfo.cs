/*
 * Maps a JSON object's transaction_id and created_at fields to a transaction id and creation time.
 */
using System;
using System.Text.Json.Serialization;

namespace App.Serialization
{
    internal sealed class TransactionInfo
    {
        [JsonPropertyName("transaction_id")]
        public string TransactionId { get; set; }

        [JsonPropertyName("created_at")]
        public DateTime CreatedAtUtc { get; set; }
    }
}
