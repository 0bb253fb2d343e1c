using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using App.Text;

namespace WellaLio.Core.Printing.Models
{
    /// <summary>Represents an abstract token.</summary>
    public abstract class Token
    {
        /// <summary>
        /// Enumeration order of this dictionary sets the parameter order in ToString.
        /// </summary>
        private readonly IReadOnlyDictionary<string, string> _parameters;

        /// <summary>A token delimiter.</summary>
        public const char TokenDelimiter = '\x1A';
        /// <summary>
        /// Control characters keep the delimiters apart from ordinary receipt text; values
        /// containing them would not parse back.
        /// </summary>
        private const char
            ParameterDelimiter = '\x1E',
            KeyValueDelimiter = '\x1F';

        private readonly string _id;

        /// <summary>Creates a new instance of class <see cref="Token"/>.</summary>
        protected Token(string id)
            : this(id, new Dictionary<string, string>())
        {
        }

        /// <summary>Creates a new instance of class <see cref="Token"/>.</summary>
        protected Token(string id, IReadOnlyDictionary<string, string> parameters)
        {
            // Whitespace ids are rejected too, because the id is the only type marker in
            // serialised form.
            if (string.IsNullOrWhiteSpace(id)) throw new ArgumentNullException(nameof(id));

            _id = id;
            _parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
        }

        /// <summary>Gets a token id.</summary>
        internal string GetTokenId()
        {
            return _id;
        }

        /// <summary>Tries to get a parameter value.</summary>
        protected bool TryGetValue(string key, out string value)
        {
            return _parameters.TryGetValue(key, out value);
        }

        /// <summary>Gets a parameter or default value.</summary>
        protected string GetValueOrDefault(string key)
        {
            return TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>Tries to get an integer parameter value or null if not exists or if it is not valid number.</summary>
        protected int? GetIntValueOrDefault(string key)
        {
            // int.TryParse uses the current culture, while values are written with invariant
            // formatting.
            return TryGetValue(key, out var value) && int.TryParse(value, out var intValue) ? intValue : (int?)null;
        }

        /// <summary>Tries to get an enum parameter value or null if not exists or if it is not valid enum value.</summary>
        protected TEnum? TryGetEnumValue<TEnum>(string key) where TEnum : struct
        {
            // Case-insensitive, and numeric strings parse even when they match no defined member.
            return TryGetValue(key, out var value) && Enum.TryParse<TEnum>(value, true, out var enumValue) ? enumValue : (TEnum?)null;
        }

        /// <summary>Determines whether the specified key is contained.</summary>
        protected bool ContainsKey(string key)
        {
            return _parameters.ContainsKey(key);
        }

        /// <summary>Gets a parameter or throws <see cref="KeyNotFoundException"/> if doesn't exists.</summary>
        protected string this[string key] => _parameters[key];

        /// <inheritdoc />
        public override string ToString()
        {
            // Format: delimiter, id, then for each parameter a parameter delimiter, key, key-value
            // delimiter and value, and a closing delimiter. Example: \x1Aqr\x1Econtent\x1Fabc\x1A.
            var sb = new StringBuilder();
            sb.Append(TokenDelimiter);
            sb.Append(GetTokenId());
            foreach (var kvp in _parameters)
            {
                sb.Append(ParameterDelimiter);
                sb.Append(kvp.Key);
                sb.Append(KeyValueDelimiter);
                sb.Append(kvp.Value);
            }
            sb.Append(TokenDelimiter);

            return sb.ToString();
        }

        /// <summary>Parses a token from string.</summary>
        public static bool TryParse(string data, out Token token)
        {
            token = null;
            if(string.IsNullOrEmpty(data)) return false;

            var len = data.Length;
            // Needs at least one character between the two token delimiters.
            if(len <= 2 || data[0] != TokenDelimiter || data[len - 1] != TokenDelimiter) return false;

            var src = data.Substring(1, len - 2);
            // An inner token delimiter would mean several tokens are joined, which this parser
            // does not accept.
            if(src.Length == 0 || src.Contains(TokenDelimiter)) return false;

            var pms = src.Split(ParameterDelimiter);
            // Empty segments and more than one key-value delimiter per segment are rejected; a
            // value therefore cannot contain that delimiter.
            if(pms.Any(x => string.IsNullOrEmpty(x) || x.Count(c => c == KeyValueDelimiter) > 1)) return false;

            var id = pms[0];
            // Only parameters may have a key-value split; the first segment must be a plain id.
            if(id.Contains(KeyValueDelimiter)) return false; //NOTE: token ID cannot contains delimter

            var parameters = pms.Skip(1);
            var dict = new Dictionary<string, string>();
            foreach(var parameter in parameters)
            {
                var kvp = parameter.Split(KeyValueDelimiter);
                var key = kvp[0];
                // A parameter without a key-value delimiter gets a null value.
                var value = kvp.ElementAtOrDefault(1);
                // On duplicate keys the last one wins.
                dict[key] = value;
            }

            if(id == StringTable.GetString049()) token = new PageBreakToken();
            else if(id == StringTable.GetString050()) token = new BarcodeToken(dict);
            else if(id == StringTable.GetString051()) token = new QrCodeToken(dict);
            else if(id == StringTable.GetString038()) token = new TextToken(dict);
            else if(id == StringTable.GetString052()) token = new LogoToken(dict);
            else token = null;

            // An unknown id returns false even when the framing is valid.
            return token != null;
        }
    }
}
