using System;
using System.IO;
using Resources = WellaLio.Configuration.Resources;

namespace WellaLio.Configuration.Converters
{
    /// <summary>
    /// Abstract base class for a converter that can be used to store or deserialize configuration stored in files in
    /// different formats.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the configuration this converter should support.
    /// </typeparam>
    public abstract class Converter<T> : IConverter<T>, IConverter
        where T : class
    {
        /// <summary>
        /// Serializes the provided configuration data to the provided <see cref="TextWriter"/>.
        /// </summary>
        /// <param name="writer">
        /// The <see cref="TextWriter"/> to use for writing the serialized data.
        /// </param>
        /// <param name="value">
        /// The configuration data to serialize.
        /// </param>
        public abstract void Serialize(TextWriter writer, T value);

        /// <summary>
        /// Deserializes the contents of the provided <see cref="TextReader"/> to an instance of type specified by the
        /// generic type parameter.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="TextReader"/> from which to read the serialized data.
        /// </param>
        /// <returns>
        /// An instance of type specified by the <typeparamref name="T"/> generic type argument.
        /// </returns>
        public abstract T Deserialize(TextReader reader);

        #region IConverter
        /// <summary>
        /// Non-generic bridge for callers that know the type only at run time. A value of another
        /// type fails the cast with InvalidCastException, while null passes through to Serialize.
        /// </summary>
        void IConverter.Serialize(TextWriter writer, object value)
        {
            Serialize(writer, (T)value);
        }

        object IConverter.Deserialize(TextReader reader, Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // Only the exact type T is accepted. Base or derived types are rejected even if they
            // would deserialize.
            if (type != typeof(T))
            {
                throw new ArgumentException(Resources.Converter_NotSupportedType(type));
            }

            return Deserialize(reader);
        }
        #endregion
    }
}
