/*
 * Font face whose bytes come from a manifest resource in a given assembly, and whose base
 * constructor receives that assembly's full name.
 */
using System;
using FontStyle = SixLabors.Fonts.FontStyle;
using System.IO;
using System.Reflection;
using App.Resources;

namespace EscPosRendering
{
	internal class EmbeddedFontResource : FontFace
	{
		public EmbeddedFontResource(FontStyle style, Assembly assembly, string name)
			: base(style, GetAssemblyName(assembly), name)
		{
			ResourceAssembly = assembly;
		}

		private static string GetAssemblyName(Assembly assembly)
		{
			// This check runs while the base constructor arguments are built, so a null assembly
			// throws before any base code runs.
			if (assembly == null)
			{
				throw new ArgumentNullException(StringTable.GetString139());
			}
			return assembly.FullName;
		}

		public Assembly ResourceAssembly { get; }

		public override byte[] ReadResourceBytes()
		{
			using (Stream resourceStream = ResourceAssembly.GetManifestResourceStream(mu()))
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					// The resource is copied into memory so the returned bytes outlive both
					// disposed streams.
					resourceStream.CopyTo(memoryStream);
					return memoryStream.ToArray();
				}
			}
		}
	}
}
