using Conversions;
using System.Diagnostics;
using System.Reflection;

namespace App.Printing;

/// <summary>
/// Loads embedded shared fonts.
/// </summary>
/// <remarks>
/// Do not forget about build actions:<br/>
/// - set <b>Build Action</b> = <b>Embedded Resource</b> for all fonts (<b>.ttf</b> files),
/// </remarks>
internal class EmbeddedFontProvider : IFontProvider
{
	/// <summary>
	/// Fonts are scanned once on first use; the thread-safe Lazy lets concurrent callers share one
	/// load.
	/// </summary>
	private readonly Lazy<IReadOnlyCollection<FontFamily>> lazy;

	public EmbeddedFontProvider() : this(Assembly.GetExecutingAssembly())
	{
	}

	public EmbeddedFontProvider(Assembly assembly)
	{
		Assembly = assembly;
		lazy = new Lazy<IReadOnlyCollection<FontFamily>>(GetFonts, true);
	}

	public Assembly Assembly { get; }

	/// <summary>
	/// Gets all fonts embedded in this assembly.
	/// </summary>
	public IReadOnlyCollection<FontFamily> GetFamilies() => lazy.Value;

	/// <summary>
	/// Finds a font family by name.
	/// </summary>
	/// <param name="name">Expected name should not contain file extension or font style suffix eg: <b>WorkSans</b>.</param>
	public FontFamily? FindFamily(string name) => GetFamilies()
		.FirstOrDefault(x => x.Name == name);

	private IReadOnlyCollection<FontFamily> GetFonts()
	{
		return GetFonts(Assembly);
	}

	private static IReadOnlyCollection<FontFamily> GetFonts(Assembly assembly)
	{
		// Only resources ending in .ttf, in any case, are loaded; other embedded resources are
		// ignored.
		var embeddedFonts = assembly.GetManifestResourceNames()
			.Where(x => Path.HasExtension(x))
			.Where(x => string.Equals(Path.GetExtension(x), ".ttf", StringComparison.OrdinalIgnoreCase))
			.Select(name => 
			{
				// The description is read from a disposable in-memory copy, so only the style,
				// assembly and resource name are kept.
				using var stream = OpenStream(assembly, name);
				var description = SixLabors.Fonts.FontDescription.LoadDescription(stream);
				var font = new EscPosRendering.EmbeddedFontResource(description.Style, assembly, name);
				return (description, font);
			})
			.GroupBy(x => x.description.FontFamilyInvariantCulture, x => x.font)
			.Select(pair => new FontFamily(pair.Key, pair.Select(v => v).ToList().AsReadOnly()))
			.ToList()
			.AsReadOnly();

		var fontNames = string.Join(", ", embeddedFonts.Select(font => $"{font.Name} [{string.Join(", ", font.Fonts.Select(font => $"{font.FileName}: {font.Style}"))}]"));
		Trace.TraceInformation($"Loaded {embeddedFonts.Count} embedded fonts: {fontNames}.", fontNames);

		return embeddedFonts;

		static MemoryStream OpenStream(Assembly assembly, string name)
		{
			// The resource stream is copied into memory and disposed at once, and the copy is
			// returned.
			using var stream = assembly.GetManifestResourceStream(name) ?? throw new InvalidOperationException("Font stream is not found.");
			var buffer = new MemoryStream();
			StreamUtil.CopyTo(stream, buffer);
			buffer.Position = 0;
			return buffer;
		}
	}
}
