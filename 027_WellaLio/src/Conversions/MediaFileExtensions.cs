/*
 * Derives a file name and a MIME content type for a print document, generating a timestamped name
 * when the document suggests none.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net.Mime;
using WellaLio;
using VatRates;
using App.Serialization;



namespace Conversions;
internal static class MediaFileExtensions
{
	public static string GetFileName(this PrintDocument attachment)
	{

		if (attachment is null) throw new ArgumentNullException(nameof(attachment));

		var result = attachment.SuggestedFileName;

		// Whitespace-only suggestions count as missing; only HTML, plain text and JPEG media types
		// can get a generated name, and any other type throws.
		if (string.IsNullOrWhiteSpace(result))
		{
			string extension;
			switch (attachment.MediaType)
			{
				case MediaTypeNames.Text.Html:
					extension = FileExtensions.Html;
					break;

				case MediaTypeNames.Text.Plain:
					extension = FileExtensions.Txt;
					break;

				case MediaTypeNames.Image.Jpeg:
					extension = FileExtensions.Jpeg;
					break;

				default:
					throw new NotImplementedException($"The media type '{attachment.MediaType}' is not implemented.");
			}

			// The generated name is the current local time, down to fractions of a second,
			// followed by the extension chosen above.
			result = DateTime.Now.ToInvariantString("yyyyMMddHHmmssfffff") + "." + extension;
		}

		return result;
	}

	public static ContentType GetContentType(this PrintDocument attachment)
	{
		if (attachment is null)
		{
			throw new ArgumentNullException(nameof(attachment));
		}

		var result = new ContentType(attachment.MediaType);
		return result;
	}
}
