using SixLabors.Fonts;

namespace EscPosRendering
{
	/// <summary>
	/// One font file of a family: its style, the source that holds it and its file name; the
	/// derived type reads its bytes.
	/// </summary>
	internal abstract class FontFace
	{
		protected FontFace(FontStyle style, string source, string fileName)
		{
			Style = style;
			Source = source;
			FileName = fileName;
		}

		public FontStyle Style { get; }

		public string Source { get; }

		public string FileName { get; }

		public abstract byte[] ReadResourceBytes();

		/// <summary>
		/// The name the font is read under.
		/// </summary>
		protected string mu() => FileName;
	}
}
