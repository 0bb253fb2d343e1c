/*
 * Pairs a token kind with an optional value. The shared Null token is a Value token that holds
 * MetaValue.Null.
 */
namespace CyroRex.Configuration
{
    public readonly struct MetaToken
    {
        public MetaToken(MetaTokenType type, MetaValue? value)
        {
            Type = type;
            Value = value;
        }

        public static MetaToken Null { get; } = new MetaToken(MetaTokenType.Value, MetaValue.Null);

        public MetaTokenType Type { get; }

        public MetaValue? Value { get; }

        /// <summary>
        /// A Value token whose Value is missing is not IsNull; only one holding an IsNull MetaValue
        /// is.
        /// </summary>
        public bool IsNull
        {
            get
            {
                return Type == MetaTokenType.Value && Value is { IsNull: true };
            }
        }
    }
}
