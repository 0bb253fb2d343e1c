/*
 * Converts a System.Net.Mime content type to a MimeKit ContentType by parsing its media type and
 * copying name, boundary and charset; any other parameters are not carried over.
 */
using System;
using MimeKit;

namespace App.Receipts.Printing
{
  internal static class ContentTypeMapper
  {
    public static ContentType ToMimeContentType(this System.Net.Mime.ContentType ct)
    {
      if (ct == null)
      {
        throw new ArgumentNullException(nameof(ct));
      }

      ContentType retval = ContentType.Parse(ct.MediaType);

      retval.Name = ct.Name;
      retval.Boundary = ct.Boundary;
      retval.Charset = ct.CharSet;

      return retval;
    }
  }
}
