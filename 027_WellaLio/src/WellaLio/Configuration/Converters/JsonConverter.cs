using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WellaLio.Configuration.Converters
{
    /// <summary>
    /// Converter for serializing / deserializing configuration stored in files in JSON format.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the configuration this JSON converter instance supports.
    /// </typeparam>
    public class JsonConverter<T> : Converter<T>
        where T : class
    {
        #region Fields
        private readonly Action<JsonConverterErrorEventArgs>? _errorHandler;
        private EventHandler<JsonConverterErrorEventArgs>? _error;

        /// <summary>
        /// Built fresh on each call, so converters never share one mutable settings object or
        /// converter list.
        /// </summary>
        private static JsonSerializerSettings CreateDefaultSettings()
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
                Formatting = Newtonsoft.Json.Formatting.Indented
            };

            settings.Converters ??= new List<Newtonsoft.Json.JsonConverter>();
            // Enums are written and read by name instead of by number.
            settings.Converters.Add(new StringEnumConverter());

            return settings;
        }
        #endregion

        #region Events
        /// <summary>
        /// Occurs when a serialization exception was thrown during the serialization / deserialization process.
        /// </summary>
        public event EventHandler<JsonConverterErrorEventArgs>? Error
        {
            // Lock-free add. If another thread swaps the delegate between the read and the
            // exchange, the combine is retried on the new value.
            add
            {
                EventHandler<JsonConverterErrorEventArgs>? original;
                EventHandler<JsonConverterErrorEventArgs> combined;
                do
                {
                    original = _error;
                    combined = (EventHandler<JsonConverterErrorEventArgs>)Delegate.Combine(original, value);
                }
                while (original != System.Threading.Interlocked.CompareExchange(ref _error, combined, original));
            }

            // Same retry loop for removal. Removing a handler that was never added leaves the list
            // unchanged.
            remove
            {
                EventHandler<JsonConverterErrorEventArgs>? original;
                EventHandler<JsonConverterErrorEventArgs> combined;
                do
                {
                    original = _error;
                    combined = (EventHandler<JsonConverterErrorEventArgs>)Delegate.Remove(original, value);
                }
                while (original != System.Threading.Interlocked.CompareExchange(ref _error, combined, original));
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="JsonConverter{T}"/> class.
        /// </summary>
        /// <param name="errorHandler">
        /// A callback for handling errors during deserialization.
        /// </param>
        public JsonConverter(Action<JsonConverterErrorEventArgs>? errorHandler = null)
            : this(CreateDefaultSettings(), errorHandler)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonConverter{T}"/> class.
        /// </summary>
        /// <param name="serializerSettings">
        /// A configured <see cref="JsonSerializerSettings"/> instance.
        /// </param>
        public JsonConverter(JsonSerializerSettings serializerSettings)
            : this(serializerSettings, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonConverter{T}"/> class.
        /// </summary>
        /// <param name="serializerSettings">
        /// A configured <see cref="JsonSerializerSettings"/> instance.
        /// </param>
        /// <param name="errorHandler">
        /// A callback for handling errors during deserialization.
        /// </param>
        public JsonConverter(JsonSerializerSettings serializerSettings, Action<JsonConverterErrorEventArgs>? errorHandler)
        {
            SerializerSettings = serializerSettings ?? throw new ArgumentNullException(nameof(serializerSettings));
            _errorHandler = errorHandler;
        }
        #endregion

        /// <summary>
        /// Gets the <see cref="JsonSerializerSettings"/> instance used by this JSON converter.
        /// </summary>
        protected JsonSerializerSettings SerializerSettings { get; }

        /// <inheritdoc />
        public override T Deserialize(TextReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            // The whole input is read before the try, so I/O errors from the reader bypass the
            // error handlers and only parse errors reach them.
            string json = reader.ReadToEnd();

            try
            {
                // A JSON null literal returns null despite the non-nullable return type.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, SerializerSettings);
            }
            catch (Exception exception)
            {
                var args = new JsonConverterErrorEventArgs(exception);
                // Handlers are captured before any callback runs, so subscriptions made during
                // handling do not apply to this error.
                var handlers = _error?.GetInvocationList();

                // The constructor callback runs first. If it marks the error handled, the event
                // handlers are skipped.
                _errorHandler?.Invoke(args);

                if (!args.Handled && handlers != null)
                {
                    foreach (EventHandler<JsonConverterErrorEventArgs> handler in handlers)
                    {
                        // Handlers run in subscription order until one marks the error handled.
                        handler.Invoke(this, args);

                        if (args.Handled)
                        {
                            break;
                        }
                    }
                }

                // This path always throws. Handling only chooses which exception: the replacement
                // passed to Handle, or the original.
                throw (args.Error ?? args.OriginalError);
            }
        }

        /// <inheritdoc />
        public override void Serialize(TextWriter writer, T value)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            try
            {
                // Failures from both serializing and writing go through the handlers.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(value, SerializerSettings);
                writer.Write(json);
            }
            catch (Exception exception)
            {
                var args = new JsonConverterErrorEventArgs(exception);
                var handlers = _error?.GetInvocationList();

                // Only Error event handlers see serialization failures; the constructor callback
                // is not invoked here.
                if (handlers != null)
                {
                    foreach (EventHandler<JsonConverterErrorEventArgs> handler in handlers)
                    {
                        handler.Invoke(this, args);

                        if (args.Handled)
                        {
                            break;
                        }
                    }
                }

                throw (args.Error ?? args.OriginalError);
            }
        }
    }
}
