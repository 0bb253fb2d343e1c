/*
 * A StringWriter that reports a caller-chosen Encoding instead of UTF-16, so XmlWriter
 * declarations written through it name that encoding.
 */
#nullable enable
namespace Assertions;

using System;
using System.IO;
using System.Text;

internal class EncodedStringWriter : StringWriter
{
    private readonly Encoding encoding;

    public EncodedStringWriter(Encoding encoding) => this.encoding = encoding ?? throw new ArgumentNullException(nameof(encoding));

    public sealed override Encoding Encoding => this.encoding;
}
