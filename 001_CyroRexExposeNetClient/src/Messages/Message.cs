/*
 * Gives typed messages an event name that the subclass constructor fixes and that is checked
 * against incoming JSON. Message<TData> adds a required data payload, and MessageEventNames
 * supplies the ordinal comparison used for the check.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net.Client.Messages;

public abstract class Message : MessageHeader
{
    private readonly string _eventName;

    protected Message(string eventName)
    {
        _eventName = eventName;
    }


    [JsonProperty("event", Required = Required.Always)]
    public override string Event
    {
        get => _eventName;
        // The init accessor never stores the value and only rejects a mismatch, so Event always
        // returns the constructor's name. The comparison is ordinal, so "Pong" against an expected
        // "pong" throws ArgumentException.
        init
        {
            if (!MessageEventNames.Equals(_eventName, value))
            {
                throw new ArgumentException($"Invalid event name. Expecting '{_eventName}' but got '{value}'.", nameof(value));
            }
        }
    }
}

internal abstract class Message<TData> : Message
{
    protected Message(string eventName)
        : base(eventName)
    { }

    protected Message(string eventName, TData data)
        : base(eventName)
    {
        Data = data;
    }

    [JsonProperty("data", Required = Required.Always, Order = 1)]
    public TData Data { get; init; }
}

internal static class MessageEventNames
{
    internal static StringComparer GetComparer()
        => StringComparer.Ordinal;

    public static bool Equals(string? left, string? right)
        => GetComparer().Equals(left, right);
}
