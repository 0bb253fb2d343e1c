/*
 * Holds a JSON reply whose "response" array maps to bank transactions, left empty when the key is
 * absent.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace App.Serialization
{
    internal sealed class ResponseBody
    {
        [JsonPropertyName("response")]
        public List<DeviceDiscovery.BankTransaction> Response { get; set; } = new List<DeviceDiscovery.BankTransaction>();
    }
}
