// Stand-in for the unserved package CrockfordBase32: only the members this project calls.
// Douglas Crockford's base 32 encoding of an unsigned number, with an optional check symbol (modulo 37).
using System;
using System.Text;

namespace CrockfordBase32
{
    public class CrockfordBase32Encoding
    {
        private const string Symbols = "0123456789ABCDEFGHJKMNPQRSTVWXYZ*~$=U";

        public string Encode(ulong number, bool valueCheck)
        {
            var result = new StringBuilder();
            var rest = number;
            do
            {
                result.Insert(0, Symbols[(int)(rest % 32)]);
                rest /= 32;
            }
            while (rest > 0);

            if (valueCheck)
            {
                result.Append(Symbols[(int)(number % 37)]);
            }

            return result.ToString();
        }

        /// <summary>Decodes <paramref name="encodedString"/>; <see langword="null"/> when it is not a valid code.</summary>
        public ulong? Decode(string encodedString, bool treatLastCharacterAsCheck)
        {
            if (String.IsNullOrEmpty(encodedString))
            {
                return null;
            }

            var text = encodedString.Replace("-", String.Empty).ToUpperInvariant();
            if (text.Length == 0 || (treatLastCharacterAsCheck && text.Length < 2))
            {
                return null;
            }

            var digits = treatLastCharacterAsCheck ? text.Substring(0, text.Length - 1) : text;
            ulong number = 0;
            foreach (var c in digits)
            {
                var value = ValueOf(c, 32);
                if (value < 0)
                {
                    return null;
                }

                try
                {
                    number = checked(number * 32 + (ulong)value);
                }
                catch (OverflowException)
                {
                    return null;
                }
            }

            if (treatLastCharacterAsCheck && ValueOf(text[text.Length - 1], 37) != (int)(number % 37))
            {
                return null;
            }

            return number;
        }

        private static int ValueOf(char c, int limit)
        {
            switch (c)
            {
                case 'O': c = '0'; break;
                case 'I':
                case 'L': c = '1'; break;
            }

            var index = Symbols.IndexOf(c);
            return index < limit ? index : -1;
        }
    }
}
