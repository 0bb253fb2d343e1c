/*
 * Extension overloads on Newtonsoft.Json's JsonWriter that write a property name and its value in
 * one call. The first overload hands the value to a JsonSerializer, so that serializer's
 * converters and settings apply and whole object graphs can be written. Every other overload
 * passes the value to the JsonWriter.WriteValue overload of the same type, so the writer's own
 * settings decide the output. The C# overload is chosen from the argument's static type. Calls
 * must come while the writer is inside a JSON object, because a property name is only valid there.
 */
using System;

using Newtonsoft.Json;

using CyroRex.mPOS.Core.DTOs;

namespace CyroRex.mPOS.API.Infrastructure.Extensions
{
    internal static class JsonWriterExtensions
    {
        /// <summary>
        /// Serialize writes any object graph, including nested objects and collections, and writes
        /// JSON null for a null value.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, object value, JsonSerializer serializer)
        {
            self.WritePropertyName(propertyName);
            serializer.Serialize(self, value);
        }

        #region WriteProperty

        /// <summary>
        /// A Guid is written as a quoted string, not as a number.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, Guid value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// Each nullable overload writes JSON null when the value is empty and otherwise behaves
        /// like its non-nullable counterpart.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, int? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, long? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// NaN and infinities are written according to the writer's FloatFormatHandling setting.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, float? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, bool? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, ushort? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, byte? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, decimal? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// The offset value is formatted according to the writer's DateFormatHandling and
        /// DateFormatString settings.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, DateTimeOffset? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// A TimeSpan is written as a quoted string.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, TimeSpan? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// A null Uri becomes JSON null; otherwise the address is written as a string.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, Uri value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// WriteValue(object) chooses its output by the value's runtime type and throws
        /// JsonWriterException for types it cannot write, such as arbitrary classes; use the
        /// serializer overload for those. A bare null literal argument matches several overloads
        /// and does not compile, so cast it to the intended type.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, object value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// Bytes are written as a Base64 string; null gives JSON null.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, byte[] value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, Guid? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// Formatting follows the writer's DateFormatHandling, DateTimeZoneHandling and
        /// DateFormatString settings.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, DateTime? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, sbyte? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// A char is written as a one-character string.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, char? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, short? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, double? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, ulong? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, uint? value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// When the argument is not nullable, the overloads for non-nullable value types are
        /// preferred over the nullable ones, so a plain TimeSpan lands here.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, TimeSpan value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, DateTimeOffset value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, long value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// A ulong above long.MaxValue is still written as an integer.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, ulong value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// Double NaN and infinities follow FloatFormatHandling, as they do for float.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, double value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, bool value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, short value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, char value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, byte value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, sbyte value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// A DateTime's Kind, together with DateTimeZoneHandling, decides whether and how a zone is
        /// written.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, DateTime value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, decimal value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, ushort value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, float value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        public static void WriteProperty(this JsonWriter self, string propertyName, uint value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// An int argument resolves here, ahead of the long, int? and object overloads.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, int value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        /// <summary>
        /// A null string is written as JSON null; characters are escaped according to the writer's
        /// StringEscapeHandling.
        /// </summary>
        public static void WriteProperty(this JsonWriter self, string propertyName, string value)
        {
            self.WritePropertyName(propertyName);
            self.WriteValue(value);
        }

        #endregion
    }
}
