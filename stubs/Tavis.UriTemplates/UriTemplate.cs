// Stand-in for the unserved package Tavis.UriTemplates: only the members this project calls.
// An RFC 6570 URI template (levels 1 to 4) whose variables are set one by one and then resolved.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Tavis.UriTemplates
{
    public class UriTemplate
    {
        private sealed class Operator
        {
            public Operator(string first, string separator, bool named, string ifEmpty, bool allowReserved)
            {
                First = first; Separator = separator; Named = named; IfEmpty = ifEmpty; AllowReserved = allowReserved;
            }

            public string First { get; }
            public string Separator { get; }
            public bool Named { get; }
            public string IfEmpty { get; }
            public bool AllowReserved { get; }
        }

        private static readonly Dictionary<char, Operator> operators = new Dictionary<char, Operator>
        {
            ['\0'] = new Operator("", ",", false, "", false),
            ['+'] = new Operator("", ",", false, "", true),
            ['.'] = new Operator(".", ".", false, "", false),
            ['/'] = new Operator("/", "/", false, "", false),
            [';'] = new Operator(";", ";", true, "", false),
            ['?'] = new Operator("?", "&", true, "=", false),
            ['&'] = new Operator("&", "&", true, "=", false),
            ['#'] = new Operator("#", ",", false, "", true),
        };

        private const string Reserved = ":/?#[]@!$&'()*+,;=";

        private readonly string template;
        private readonly bool resolvePartially;
        private readonly Dictionary<string, object> parameters;

        public UriTemplate(string template, bool resolvePartially = false, bool caseInsensitiveParameterNames = false)
        {
            this.template = template ?? throw new ArgumentNullException(nameof(template));
            this.resolvePartially = resolvePartially;
            parameters = new Dictionary<string, object>(caseInsensitiveParameterNames ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
        }

        public void SetParameter(string name, object value)
        {
            parameters[name] = value;
        }

        public string Resolve()
        {
            var result = new StringBuilder();
            var position = 0;
            while (position < template.Length)
            {
                var open = template.IndexOf('{', position);
                if (open < 0)
                {
                    result.Append(template, position, template.Length - position);
                    break;
                }

                var close = template.IndexOf('}', open);
                if (close < 0)
                {
                    throw new FormatException("Unclosed expression in URI template: " + template);
                }

                result.Append(template, position, open - position);
                result.Append(ExpandExpression(template.Substring(open + 1, close - open - 1)));
                position = close + 1;
            }

            return result.ToString();
        }

        private string ExpandExpression(string expression)
        {
            var operatorChar = expression.Length > 0 && operators.ContainsKey(expression[0]) && expression[0] != '\0' ? expression[0] : '\0';
            var op = operators[operatorChar];
            var variables = (operatorChar == '\0' ? expression : expression.Substring(1)).Split(',');

            var parts = new List<string>();
            var unresolved = new List<string>();
            foreach (var spec in variables)
            {
                var name = spec;
                var explode = false;
                int? prefix = null;
                if (name.EndsWith("*", StringComparison.Ordinal))
                {
                    explode = true;
                    name = name.Substring(0, name.Length - 1);
                }
                else if (name.Contains(":"))
                {
                    var colon = name.IndexOf(':');
                    prefix = Int32.Parse(name.Substring(colon + 1), CultureInfo.InvariantCulture);
                    name = name.Substring(0, colon);
                }

                if (!parameters.TryGetValue(name, out var value) || value == null)
                {
                    unresolved.Add(spec);
                    continue;
                }

                var expanded = ExpandVariable(op, name, value, explode, prefix);
                if (expanded != null)
                {
                    parts.Add(expanded);
                }
            }

            var text = parts.Count == 0 ? String.Empty : op.First + String.Join(op.Separator, parts);
            if (resolvePartially && unresolved.Count > 0)
            {
                text += "{" + (operatorChar == '\0' ? "" : (parts.Count > 0 && (operatorChar == '?' || operatorChar == '&') ? "&" : operatorChar.ToString())) + String.Join(",", unresolved) + "}";
            }

            return text;
        }

        private static string ExpandVariable(Operator op, string name, object value, bool explode, int? prefix)
        {
            if (value is string || !(value is IEnumerable))
            {
                var text = ToText(value);
                if (prefix.HasValue && text.Length > prefix.Value)
                {
                    text = text.Substring(0, prefix.Value);
                }

                return Named(op, name, Encode(text, op.AllowReserved));
            }

            if (value is IDictionary dictionary)
            {
                var pairs = new List<string>();
                foreach (DictionaryEntry entry in dictionary)
                {
                    if (entry.Value == null)
                    {
                        continue;
                    }

                    var key = Encode(ToText(entry.Key), op.AllowReserved);
                    var item = Encode(ToText(entry.Value), op.AllowReserved);
                    pairs.Add(explode ? key + "=" + item : key + "," + item);
                }

                if (pairs.Count == 0)
                {
                    return null;
                }

                return explode ? String.Join(op.Separator, pairs) : Named(op, name, String.Join(",", pairs));
            }

            var items = new List<string>();
            foreach (var element in (IEnumerable)value)
            {
                if (element == null)
                {
                    continue;
                }

                var item = Encode(ToText(element), op.AllowReserved);
                items.Add(explode && op.Named ? Named(op, name, item) : item);
            }

            if (items.Count == 0)
            {
                return null;
            }

            return explode ? String.Join(op.Separator, items) : Named(op, name, String.Join(",", items));
        }

        private static string Named(Operator op, string name, string value)
        {
            if (!op.Named)
            {
                return value;
            }

            return value.Length == 0 ? name + op.IfEmpty : name + "=" + value;
        }

        private static string ToText(object value) =>
            value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();

        private static string Encode(string text, bool allowReserved)
        {
            var result = new StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~'
                    || (allowReserved && Reserved.IndexOf(c) >= 0))
                {
                    result.Append(c);
                }
                else if (allowReserved && c == '%' && i + 2 < text.Length && Uri.IsHexDigit(text[i + 1]) && Uri.IsHexDigit(text[i + 2]))
                {
                    result.Append(c);
                }
                else
                {
                    var length = Char.IsHighSurrogate(c) && i + 1 < text.Length ? 2 : 1;
                    foreach (var b in Encoding.UTF8.GetBytes(text.Substring(i, length)))
                    {
                        result.Append('%').Append(b.ToString("X2", CultureInfo.InvariantCulture));
                    }

                    i += length - 1;
                }
            }

            return result.ToString();
        }
    }
}
