/*
 * Represents one WebSocket message as a text-or-binary flag plus a byte segment, with text decoded
 * lazily through a static, internally settable Encoding. Static Ping and Pong messages,
 * replaceable internally, are compared by value, so IsPing and IsPong are true for any message
 * with the same kind and bytes. Equality and hashing use only the text flag and the bytes, never
 * the cached string.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace CyroRex.WebSockets
{
    public sealed class WebSocketMessage : IEquatable<WebSocketMessage>
    {
        internal static readonly WebSocketMessage DefaultPing;
        internal static readonly WebSocketMessage DefaultPong;
        internal static readonly Encoding DefaultEncoding;

        private static Encoding _encoding;
        private static WebSocketMessage _ping;
        private static WebSocketMessage _pong;

        private readonly Lazy<string> _lazyText;

        /// <summary>
        /// Encoding must be set before DefaultPing and DefaultPong are built, because Text encodes
        /// the strings through the Encoding property.
        /// </summary>
        static WebSocketMessage()
        {
            _encoding = DefaultEncoding = Encoding.UTF8;

            DefaultPing = Text("ping");
            DefaultPong = Text("pong");

            _ping = DefaultPing;
            _pong = DefaultPong;
        }

        private WebSocketMessage(bool isText, string? text, ArraySegment<byte> data)
        {
            CommunityToolkit.Diagnostics.Guard.IsNotNull(data, nameof(data));

            // Binary messages leave _lazyText unset, and GetText and TryGetText check IsText
            // before reading it. A supplied string is returned as is, while text built from bytes
            // is decoded on first access with whatever Encoding is current then.
            if (isText)
            {
                _lazyText = text is not null
                    ? new Lazy<string>(() => text)
                    : new Lazy<string>(() => GetText(data));
            }

            IsText = isText;
            Data = data;
        }

        /// <summary>
        /// Text messages encode the string immediately, so Data holds its bytes under the Encoding
        /// current at construction.
        /// </summary>
        public WebSocketMessage(string? text) : this(true, text, GetTextBytes(text))
        {
        }

        public WebSocketMessage(byte[] data) : this(false, null, data)
        {
        }

        public WebSocketMessage(ArraySegment<byte> data) : this(false, null, data)
        {
        }

        public WebSocketMessage(bool isText, byte[] data) : this(isText, null, data)
        {
        }

        public WebSocketMessage(bool isText, ArraySegment<byte> data) : this(isText, null, data)
        {
        }

        public static Encoding Encoding
        {
            get => _encoding;
            internal set
            {
                CommunityToolkit.Diagnostics.Guard.IsNotNull(value, nameof(value));
                _encoding = value;
            }
        }

        public static WebSocketMessage Ping
        {
            get => _ping;
            internal set
            {
                CommunityToolkit.Diagnostics.Guard.IsNotNull(value, nameof(value));
                _ping = value;
            }
        }

        public static WebSocketMessage Pong
        {
            get => _pong;
            internal set
            {
                CommunityToolkit.Diagnostics.Guard.IsNotNull(value, nameof(value));
                _pong = value;
            }
        }

        /// <summary>
        /// Compares against the current Ping, so replacing Ping changes which messages report true.
        /// </summary>
        public bool IsPing => Equals(Ping);
        
        public bool IsPong => Equals(Pong);

        public bool IsText { get; }

        public bool IsBinary => !IsText;

        public ArraySegment<byte> Data { get; }

        public string GetText()
        {
            if (!IsText)
            {
                throw new InvalidOperationException("Message does not represent text.");
            }

            return _lazyText.Value;
        }

        public bool TryGetText([NotNullWhen(true)] out string? text)
        {
            if (IsText)
            {
                text = _lazyText.Value;
                return true;
            }

            text = default;
            return false;
        }

        /// <summary>
        /// Consistent with Equals: both depend on IsText and byte contents only, so two segments
        /// with equal bytes over different arrays hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = new HashCode();
            hash.Add(IsText);
            hash.AddBytes(Data);
            return hash.ToHashCode();
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as WebSocketMessage);
        }

        public bool Equals(WebSocketMessage? other)
        {
            return Equals(this, other);
        }

        public static bool Equals(WebSocketMessage? left, WebSocketMessage? right)
        {
            if (ReferenceEquals(left, right)) return true;
            if (left is null || right is null) return false;
            // Example: while Encoding is UTF-8, Text("ping") equals a text message built from the
            // UTF-8 bytes of "ping", but not Binary of the same bytes, since IsText differs.
            return left.IsText == right.IsText && left.Data.SequenceEqual(right.Data);
        }

        public static WebSocketMessage Text(string? text)
        {
            return new WebSocketMessage(text);
        }

        public static WebSocketMessage Binary(byte[] data)
        {
            return new WebSocketMessage(false, data);
        }

        public static WebSocketMessage Binary(ArraySegment<byte> data)
        {
            return new WebSocketMessage(false, data);
        }

        /// <summary>
        /// Lets a string or byte array be passed wherever a message is expected, producing a text
        /// or binary message.
        /// </summary>
        public static implicit operator WebSocketMessage(string? text) => Text(text);

        public static implicit operator WebSocketMessage(byte[] data) => Binary(data);

        private static string GetText(ArraySegment<byte> data) => Encoding.GetString(data);

        public override string ToString()
        {
            // Binary messages fall back to the object's default string, which is the type name,
            // rather than showing bytes.
            return IsText ? GetText() : base.ToString() ?? nameof(WebSocketMessage);
        }

        private static ArraySegment<byte> GetTextBytes(string? text) => Encoding.GetBytes(text);
    }
}
