namespace WellaLio.Core.Printing.Models
{
    /// <summary>Represents a page break token.</summary>
    public sealed class PageBreakToken : Token
    {
        /// <summary>
        /// A page break carries no parameters, so its serialised form is only the delimiters around
        /// this id.
        /// </summary>
        internal const string TypeName = "pagebreak";

        /// <summary>Creates a new instance of class <see cref="PageBreakToken"/>.</summary>
        public PageBreakToken()
            : base(TypeName)
        {
        }
    }
}
