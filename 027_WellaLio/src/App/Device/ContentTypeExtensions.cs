/*
 * Converts a System.Net.Mime content type to a MimeKit one by parsing its header string, then
 * copying over the name, boundary and charset values when they are non-empty.
 */
namespace App.Device;

using System;
using MimeKit;

internal static class ContentTypeExtensions
{
    public static ContentType ToMimeKit(this System.Net.Mime.ContentType contentType)
    {
        if (contentType is null)
        {
            throw new ArgumentNullException(nameof(contentType));
        }

        var destination = ContentType.Parse(contentType.ToString());

        // Empty or null values are skipped, so whatever the parsed header already holds is kept.
        if (!string.IsNullOrEmpty(contentType.Name))
        {
            destination.Name = contentType.Name;
        }

        if (!string.IsNullOrEmpty(contentType.Boundary))
        {
            destination.Boundary = contentType.Boundary;
        }

        if (!string.IsNullOrEmpty(contentType.CharSet))
        {
            destination.Charset = contentType.CharSet;
        }

        return destination;
    }
}
