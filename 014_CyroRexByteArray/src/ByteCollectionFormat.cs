/*
 * Adds composite-formatting overloads to the same collection: each builds its string with
 * string.Format, optionally under a given format provider, then passes it to the string AddRange
 * or AddLine, so the text is encoded with the collection's encoding and the Line variants end with
 * CR LF.
 */
using System;

namespace CyroRex.ByteArray
{
    public partial class ByteCollection
    {
        public ByteCollection AddFormat(string format, params object[] args)
        {
            return AddRange(string.Format(format, args));
        }
        
        public ByteCollection AddFormat(IFormatProvider formatProvider, string format, params object[] args)
        {
            return AddRange(string.Format(formatProvider, format, args));
        }
        
        public ByteCollection AddFormatLine(string format, params object[] args)
        {
            return AddLine(string.Format(format, args));
        }
        
        public ByteCollection AddFormatLine(IFormatProvider formatProvider, string format, params object[] args)
        {
            return AddLine(string.Format(formatProvider, format, args));
        }
    }
}
