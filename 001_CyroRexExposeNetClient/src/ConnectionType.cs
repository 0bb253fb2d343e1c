/*
 * Connection kinds, which Newtonsoft.Json serializes as the strings "http" and "tcp" instead of
 * numbers.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CyroRex.Expose.Net.Client;

[JsonConverter(typeof(StringEnumConverter))]
public enum ConnectionType
{
    [EnumMember(Value = "http")]
    Http,

    [EnumMember(Value = "tcp")]
    Tcp
}
