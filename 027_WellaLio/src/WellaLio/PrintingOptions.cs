/*
 * Abstract base record for printing options with no members of its own. ToString frames the output
 * of PrintMembers, which derived records override to add their properties.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;

#nullable enable annotations

namespace WellaLio
{
    [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "To match sibling constructors without adding a warning to client if unused")]
    public abstract record PrintingOptions
    {
        /// <inheritdoc/>
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "reserved")]
        protected PrintingOptions()
        { }

        /// <inheritdoc/>
        public override string ToString()
        {
            var builder = new StringBuilder();

            // The name is fixed here, so a derived record that does not override ToString still
            // prints "PrintingOptions".
            builder.Append(nameof(PrintingOptions));
            builder.Append(" {");
            // The space is added only when PrintMembers reports that it wrote something; otherwise
            // the result is "PrintingOptions {}".
            if (this.PrintMembers(builder))
                builder.Append(' ');
            builder.Append('}');

            return builder.ToString();
        }
    }
}
