/*
 * Serializes objects with XmlSerializer. SerializeToDocument calls SerializeToString, which calls
 * WriteXml, so all three share one serializer setup. The encoding given is reported by
 * EncodedStringWriter, so it is the one named in the XML declaration. For example, Encoding.UTF8
 * yields encoding="utf-8".
 */
#nullable enable
namespace Assertions;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

internal static class XmlSerialization
{
  [RequiresUnreferencedCode(
    "Uses XmlSerializer.Serialize(XmlWriter, object?), which is not trimming-safe. Members from serialized types may be " +
    "trimmed if not referenced directly.")]
  public static string SerializeToString(
    object obj, Type type, string? defaultNamespace, Encoding encoding)
  {
    using var stringWriter = new EncodedStringWriter(encoding);

    using var writer = XmlWriter.Create(stringWriter);
    XmlSerialization.WriteXml(writer, obj, type, defaultNamespace);

    return stringWriter.ToString();
  }

  [RequiresUnreferencedCode(
    "Uses XmlSerializer.Serialize(XmlWriter, object?), which is not trimming-safe. Members from serialized types may be " +
    "trimmed if not referenced directly.")]
  public static void WriteXml(XmlWriter writer, object obj, Type type, string? defaultNamespace)
  {
    // The defaultNamespace is applied to elements that carry no namespace of their own, and null
    // leaves that unset.
    var serializer = new XmlSerializer(type, defaultNamespace);
    serializer.Serialize(writer, obj);
  }

  [RequiresUnreferencedCode(
    "Uses XmlSerializer.Serialize(XmlWriter, object?), which is not trimming-safe. Members from serialized types may be " +
    "trimmed if not referenced directly.")]
  public static XmlDocument SerializeToDocument(
    object obj, 
    [DynamicallyAccessedMembers(
      DynamicallyAccessedMemberTypes.PublicParameterlessConstructor |
      DynamicallyAccessedMemberTypes.PublicFields |
      DynamicallyAccessedMemberTypes.PublicProperties)]
    Type type, 
    string? defaultNamespace,
    Encoding encoding)
  {
    var xmlString = XmlSerialization.SerializeToString(obj, type, defaultNamespace, encoding);
    var document = new XmlDocument();
    // LoadXml parses the text, so the encoding named in the declaration is only recorded here and
    // no bytes are decoded.
    document.LoadXml(xmlString);

    return document;
  }
}
