/*
 * Holds named char constants for ASCII control codes: carriage return, line feed, substitute, and
 * the record and unit separators.
 */
namespace Adapters
{
    internal sealed class ControlCharacters
    {
        public const char CarriageReturn = '\r';
        public const char LineFeed = '\n';
        public const char Substitute = '\u001A';
        public const char RecordSeparator = '\u001E';
        public const char UnitSeparator = '\u001F';
    }
}
