using System;
using WellaLio;

namespace WellaLio
{
    /// <summary>
    /// Provides a set of extension methods for <see cref="String"/> class.
    /// </summary>
    static class StringExtensions
    {
        /// <summary>
        /// Displays in specifed display mode a hiden characters in a specified string.
        /// </summary>
        /// <param name="self">
        /// The instance to work with.
        /// </param>
        /// <param name="mode">
        /// A values which specifies the string display mode.
        /// </param>
        /// <param name="displayPercentage">
        /// The number in interval [0,100] which specifies the percentage of text to keep visible.
        /// </param>
        /// <param name="replaceChar">
        /// The hide character used to hide characters in a string.
        /// </param>
        /// <returns>
        /// The string with apropriate hidden characters.
        /// </returns>
        /// <example>
        /// <code language="cs">
        /// var input1 = "123456";
        /// var actual1 = input1.Display(StringDisplayMode.Start, 50, '*');
        /// Assert.Equal(&quot;123***&quot;, actual1);
        /// 
        /// var input2 = "123456";
        /// var actual2 = input2.Display(StringDisplayMode.End, 50, '*');
        /// Assert.Equal(&quot;***456&quot;, actual2);
        /// 
        /// var input3 = "1234567";
        /// var actual3 = input3.Display(StringDisplayMode.StartAndEnd, 50, '*');
        /// Assert.Equal(&quot;12***67&quot;, actual3);
        /// </code>
        /// </example>
        public static string Display(this String self, StringDisplayMode mode, decimal displayPercentage = 50, char replaceChar = '*')
        {
            // Null and empty input are returned unchanged, before the percentage is checked, so an
            // out-of-range percentage is not reported for them.
            if (self == null || self == String.Empty)
            {
                return self;
            }

            if (displayPercentage < 0 || displayPercentage > 100)
            {
                throw new ArgumentOutOfRangeException(nameof(displayPercentage));
            }

            var length = self.Length;
            // For example, length 7 at 50 percent gives 3.5, which rounds away from zero to 4
            // visible characters.
            var subLength = GetSubLength(length, displayPercentage);

            switch (mode)
            {
                case StringDisplayMode.Start:
                    {
                        return self.Substring(0, subLength) + new String(replaceChar, length - subLength);
                    }
                case StringDisplayMode.End:
                    {
                        return new String(replaceChar, length - subLength) + self.Substring(length - subLength);
                    }
                case StringDisplayMode.StartAndEnd:
                    {
                        // With an odd count, the end gets the extra character: 4 visible gives 2
                        // and 2, 5 visible gives 2 at the start and 3 at the end.
                        var partLength = subLength / 2;
                        var beginLength = partLength;
                        var finalLength = subLength - partLength;

                        var beginText = self.Substring(0, beginLength);
                        var finalText = self.Substring(self.Length - finalLength);

                        // For "1234567" at 50 percent this gives 2 + 3 + 2, which is "12***67".
                        return beginText + new String(replaceChar, length - beginLength - finalLength) + finalText;
                    }
                default:
                    {
                        throw new NotImplementedException();
                    }
            }
        }

        /// <summary>
        /// The result always lies in [0, length] because the percentage is checked to be in [0,
        /// 100].
        /// </summary>
        private static int GetSubLength(int length, decimal percentage)
        {
            var value = Math.Round(length * (percentage / 100), MidpointRounding.AwayFromZero);
            return (int)value;
        }
    }
}
