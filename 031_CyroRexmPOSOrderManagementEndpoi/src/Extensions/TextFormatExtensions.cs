using CyroRex.EscPos;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.Extensions
{
    using TextFormat = Models.TextFormat;

    internal static class TextFormatExtensions
    {
        /// <summary>
        /// Copies the flags one at a time. A flag without a branch here, such as Inverted, is
        /// dropped. For example, Bold|DoubleWidth maps to FontStyle.Emphasized|FontStyle.DoubleWidth.
        /// </summary>
        public static FontStyle ToEscPosFontStyle(this TextFormat self)
        {
            var result = FontStyle.CharacterFontA;
            if(self.HasFlag(TextFormat.Bold))
            {
                result |= FontStyle.Emphasized;
            }
            if(self.HasFlag(TextFormat.DoubleHeight))
            {
                result |= FontStyle.DoubleHeight;
            }
            if(self.HasFlag(TextFormat.DoubleWidth))
            {
                result |= FontStyle.DoubleWidth;
            }
            if(self.HasFlag(TextFormat.Underlined))
            {
                result |= FontStyle.Underline;
            }
            return result;
        }

        public static bool HasDoubleWidth(this TextFormat self)
        {
            return self.HasFlag(TextFormat.DoubleWidth);
        }

        public static bool HasDoubleHeight(this TextFormat self)
        {
            return self.HasFlag(TextFormat.DoubleHeight);
        }
    }
}
