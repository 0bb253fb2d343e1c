using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;

#nullable enable annotations

namespace WellaLio
{
	/// <summary>
	/// Represents the response for the drawer opening request.
	/// </summary>
	public sealed record OpenDrawerResult
	{
		/// <summary>
		/// Creates a new instance of the <see cref="OpenDrawerResult"/> record.
		/// </summary>
		public OpenDrawerResult(bool? Opened)
        {
            // Null is kept as is, a third state besides opened and not opened.
            this.Opened = Opened;
        }

        /// <summary>
        /// Gets a <see langword="true"/> if the drawer was opened; otherwise, <see langword="false"/>.
        /// </summary>
        public bool? Opened { get; init; }

        /// <summary>
        /// Enables positional patterns such as result is OpenDrawerResult(true).
        /// </summary>
        public void Deconstruct(out bool? Opened)
        {
            Opened = this.Opened;
        }
    }
}
