/*
 * Defines the abstract failure reason shared by proxy errors, with a code, message, exception,
 * untyped data and metadata, plus a generic variant that exposes Data as a typed value. JSON reads
 * the Code property to pick the concrete subtype from the KnownSubType list. Equality and hashing
 * cover all five members plus the runtime EqualityContract, so subtypes compare apart from each
 * other, and derived records extend PrintMembers and ToString.
 */
using JsonSubTypes;
using Newtonsoft.Json;
using CyroRex.Metadata;
using System;
using System.Collections.Generic;
using System.Text;

namespace CyroRex.Expose.Net.Proxy;

[JsonConverter( typeof( JsonSubtypes ), "Code" )]
[JsonSubtypes.KnownSubType( typeof( ProxyTerminatedFailureReason ), ProxyFailureReasonCode.Terminated )]
[JsonSubtypes.KnownSubType( typeof( BeginProxyEndpointFailureReason ), ProxyFailureReasonCode.BeginProxyError )]
[JsonSubtypes.KnownSubType( typeof( ProxyServerErrorFailureReason ), ProxyFailureReasonCode.ServerError )]
[JsonSubtypes.KnownSubType( typeof( ProxyEndpointFailureReason ), ProxyFailureReasonCode.EndpointError )]
[JsonSubtypes.KnownSubType( typeof( ProxyEndpointServiceFailureReason ), ProxyFailureReasonCode.EndpointServiceError )]
public abstract record ProxyFailureReason
{
    public ProxyFailureReasonCode Code
    {
        get;
        init;
    }

    public object? Data
    {
        get;
        init;
    }

    public string? Message
    {
        get;
        init;
    }

    /// <summary>
    /// Excluded from JSON, so a reason read back from JSON has a null Exception while Message,
    /// which may have been copied from it, survives.
    /// </summary>
    [JsonIgnore]
    public Exception? Exception
    {
        get;
        init;
    }

    public ReadOnlyMeta Meta
    {
        get;
        init;
    }

    /// <summary>
    /// Yields a short form such as "EndpointError (n): message", where n is the code's numeric
    /// value; a null, empty or whitespace-only message is left out.
    /// </summary>
    public override string ToString()
    {
        string reason = $"{Code.ToString()} ({(int)Code})";

        if( !string.IsNullOrWhiteSpace( Message ) )
        {
            reason += $": {Message}";
        }

        return reason;
    }

    /// <summary>
    /// Throws InsufficientExecutionStackException when the stack runs low, guarding against deep
    /// recursion while printing nested members; it returns true so callers add the closing space.
    /// </summary>
    protected virtual bool PrintMembers( StringBuilder builder )
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append( "Code = " );
        builder.Append( Code.ToString() );
        builder.Append( ", Data = " );
        builder.Append( Data );
        builder.Append( ", Message = " );
        builder.Append( Message );
        builder.Append( ", Exception = " );
        builder.Append( Exception );
        builder.Append( ", Meta = " );
        builder.Append( Meta );

        return true;
    }

    /// <summary>
    /// Starts from the EqualityContract hash so subtypes with equal fields usually hash apart, then
    /// folds in exactly the members Equals compares, keeping hash and equality consistent.
    /// </summary>
    public override int GetHashCode()
    {
        int hashCode = EqualityComparer<Type>.Default.GetHashCode( EqualityContract );
        hashCode = hashCode * -1521134295 + EqualityComparer<ProxyFailureReasonCode>.Default.GetHashCode( Code );
        hashCode = hashCode * -1521134295 + EqualityComparer<object?>.Default.GetHashCode( Data );
        hashCode = hashCode * -1521134295 + EqualityComparer<string?>.Default.GetHashCode( Message );
        hashCode = hashCode * -1521134295 + EqualityComparer<Exception?>.Default.GetHashCode( Exception );
        hashCode = hashCode * -1521134295 + EqualityComparer<ReadOnlyMeta>.Default.GetHashCode( Meta );
        return hashCode;
    }

    /// <summary>
    /// Exception uses default equality, which for System.Exception is reference equality, so two
    /// reasons wrapping distinct exceptions with the same message are unequal.
    /// </summary>
    public virtual bool Equals( ProxyFailureReason? other )
    {
        return (object)this == other ||
            ( (object?)other != null && EqualityContract == other.EqualityContract &&
            EqualityComparer<ProxyFailureReasonCode>.Default.Equals( Code, other.Code ) &&
            EqualityComparer<object?>.Default.Equals( Data, other.Data ) &&
            EqualityComparer<string?>.Default.Equals( Message, other.Message ) &&
            EqualityComparer<Exception?>.Default.Equals( Exception, other.Exception ) &&
            EqualityComparer<ReadOnlyMeta>.Default.Equals( Meta, other.Meta ) );
    }

    /// <summary>
    /// Meta is not left null here: a null argument is replaced by ReadOnlyMeta.Empty.
    /// </summary>
    protected ProxyFailureReason(
        ProxyFailureReasonCode code,
        string? message,
        Exception? exception,
        object? data,
        ReadOnlyMeta? meta = null )
    {
        Code = code;
        Data = data;
        Message = message;
        Exception = exception;
        Meta = meta ?? ReadOnlyMeta.Empty;
    }

    /// <summary>
    /// Record with-expressions clone through this constructor chain; the clone refers to the same
    /// Data, Exception and Meta objects.
    /// </summary>
    protected ProxyFailureReason( ProxyFailureReason original )
    {
        Code = original.Code;
        Data = original.Data;
        Message = original.Message;
        Exception = original.Exception;
        Meta = original.Meta;
    }

    protected ProxyFailureReason()
    {
    }
}

public abstract record ProxyFailureReason<TData>
    : ProxyFailureReason
{
    /// <summary>
    /// Reading casts the stored object, so a value of another type throws InvalidCastException; the
    /// null-forgiving operator adds no check.
    /// </summary>
    public new TData Data
    {
        get => (TData)base.Data!;
        init => base.Data = value;
    }

    protected override Type EqualityContract => typeof( ProxyFailureReason<TData> );

    public override string ToString()
    {
        var builder = new StringBuilder();
        // nameof on a generic type drops its type arguments, so this prints "ProxyFailureReason".
        builder.Append( nameof( ProxyFailureReason<TData> ) );
        builder.Append( " { " );

        if( PrintMembers( builder ) )
        {
            builder.Append( ' ' );
        }
        builder.Append( '}' );

        return builder.ToString();
    }

    protected override bool PrintMembers( StringBuilder builder )
    {
        if( base.PrintMembers( builder ) )
        {
            builder.Append( ", " );
        }
        builder.Append( "Data = " );
        builder.Append( Data );

        return true;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public virtual bool Equals( ProxyFailureReason<TData>? other )
    {
        return (object)this == other || base.Equals( (ProxyFailureReason?)other );
    }

    protected ProxyFailureReason( ProxyFailureReason<TData> original )
        : base( original )
    {
    }

    protected ProxyFailureReason(
        ProxyFailureReasonCode code,
        string? message,
        Exception? exception,
        TData? data = default,
        ReadOnlyMeta? meta = null )
        : base(
            code,
            message,
            exception,
            data,
            meta )
    {
    }

    protected ProxyFailureReason()
    {
    }
}
