/*
 * Converts a System.Net.Mime content type to a MimeKit one by parsing its media type and copying
 * the name, boundary and charset across.
 */
using System;
using System.Net.Mime;

namespace EscPosRendering
{
	internal static class ContentTypeConverter
	{
		public static MimeKit.ContentType ToMimeContentType(this ContentType contentType)
		{
			if (contentType == null)
				throw new ArgumentNullException(nameof(contentType));

			var result = MimeKit.ContentType.Parse(contentType.MediaType);
			result.Name = contentType.Name;
			result.Boundary = contentType.Boundary;
			result.Charset = contentType.CharSet;

			return result;
		}
	}
}
