namespace CyroRex.Math.Resources
{
    /// <summary>
    /// The messages of the math library's exceptions.
    /// </summary>
    internal static class Messages
    {
        internal static string ValueCanNotBeEmpty => "Value can not be empty.";

        internal static string ValueMustHaveLengthOf => "Value must have length of {0}.";

        internal static string InvalidIntervalNotation => "Invalid interval notation.";
    }
}
