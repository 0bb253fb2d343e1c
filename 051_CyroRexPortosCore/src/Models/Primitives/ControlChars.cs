namespace CyroRex.Portos.Core.Models.Primitives
{
    /// ASCII control characters.
    public sealed class ControlChars
    {
        /// `\r` character.
        public const char CR = '\x0d';

        /// `\n` character.
        public const char LF = '\x0a';
    }
}
