/*
 * Describes why and how a connection is closing: who caused it, the close status and description,
 * and any exception. Instances are immutable; the factory methods fix the disconnection type and
 * the predicates test it, so callers can branch on IsByUser, IsByServer or IsByError instead of
 * comparing the enum.
 */
using System;
using System.ComponentModel;
using System.Net.WebSockets;

namespace CyroRex.WebSockets
{
    /// <summary>
    /// WebSocket close request.
    /// </summary>
    internal sealed class WebSocketCloseRequest
    {
        /// <summary>
        /// Both shared instances are user closures with NormalClosure status and no description or
        /// error.
        /// </summary>
        internal static readonly WebSocketCloseRequest NormalClosure = new(DisconnectionType.ByUser, WebSocketCloseStatus.NormalClosure);
        internal static readonly WebSocketCloseRequest Empty = new(DisconnectionType.ByUser, WebSocketCloseStatus.NormalClosure);

        /// <summary>
        /// Initializes a <see cref="WebSocketCloseRequest"/>.
        /// </summary>
        /// <param name="disconnectionType">The closing type (by server, by user, by error).</param>
        /// <param name="status">The close status.</param>
        /// <param name="statusDescription">The close description.</param>
        /// <param name="error">The exception that caused the request.</param>
        public WebSocketCloseRequest(DisconnectionType disconnectionType, WebSocketCloseStatus? status, string? statusDescription = null, Exception? error = null)
        {
            // Empty is the RFC 6455 close code 1005, which marks a missing status and may not be
            // sent in a close frame, so it is refused here; a null status is still accepted, as
            // ByError and ByServer allow.
            if (status == WebSocketCloseStatus.Empty)
            {
                throw new InvalidEnumArgumentException($"{status} is a reserved value and must not be set as a status code.");
            }

            DisconnectionType = disconnectionType;
            CloseStatus = status;
            StatusDescription = statusDescription;
            Error = error;
        }

        /// <summary>
        /// Gets the closing type.
        /// </summary>
        public DisconnectionType DisconnectionType { get; }

        /// <summary>
        /// Gets the close status.
        /// </summary>
        public WebSocketCloseStatus? CloseStatus { get; }

        /// <summary>
        /// Gets the closing description.
        /// </summary>
        public string? StatusDescription { get; }

        /// <summary>
        /// Gets the exception.
        /// </summary>
        public Exception? Error { get; }

        internal bool IsByServer => DisconnectionType == DisconnectionType.ByServer;
        internal bool IsByUser => DisconnectionType == DisconnectionType.ByUser;
        internal bool IsByError => DisconnectionType == DisconnectionType.Error;
        /// <summary>
        /// True for a NormalClosure status; a null status yields false.
        /// </summary>
        internal bool IsNormalClosureOrEmpty => CloseStatus is WebSocketCloseStatus.NormalClosure or WebSocketCloseStatus.Empty;

        /// <summary>
        /// Status and description default to null so an exception alone can describe the close, for
        /// example ByError(ex) gives the Error type, a null CloseStatus and ex as Error.
        /// </summary>
        internal static WebSocketCloseRequest ByError(Exception error, WebSocketCloseStatus? closeStatus = default, string? statusDescription = null) =>
            new(DisconnectionType.Error, closeStatus, statusDescription, error);

        /// <summary>
        /// A user close always carries a concrete status, unlike the server and error forms.
        /// </summary>
        internal static WebSocketCloseRequest ByUser(WebSocketCloseStatus closeStatus, string? statusDescription) =>
            new(DisconnectionType.ByUser, closeStatus, statusDescription);

        internal static WebSocketCloseRequest ByServer(WebSocketCloseStatus? closeStatus, string? statusDescription) =>
            new(DisconnectionType.ByServer, closeStatus, statusDescription);

        public override string ToString()
        {
            return $"[{nameof(WebSocketCloseRequest)}]: {nameof(DisconnectionType)} = {DisconnectionType}, {nameof(CloseStatus)} = {CloseStatus}, {nameof(StatusDescription)} = {StatusDescription}, {nameof(Error)} = {Error}";
        }
    }
}
