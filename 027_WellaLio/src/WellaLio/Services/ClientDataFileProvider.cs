/*
 * Persists ClientData to a single file with BinaryFormatter, converting through ClientDataDTO on
 * every save and load. Save replaces the whole file, and Load reads it back, treating an empty
 * file as empty data. A nested binder limits deserialization to the DTO types, the dictionary
 * pieces they need, primitives and strings, and throws for anything else. Nothing is cached, so
 * each call touches the file and sees the latest saved state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Extensions.Logging;
using WellaLio.Domain;
using WellaLio.Domain.DTOs;
using WellaLio.Resources;

namespace WellaLio.Services
{
    internal sealed class ClientDataFileProvider : IClientDataProvider
    {
        private readonly string filePath;
        private readonly BinaryFormatter binaryFormatter;
        private readonly ILogger logger;

        public ClientDataFileProvider(ILoggerProvider loggerProvider, string filePath)
        {
            logger = loggerProvider.CreateLogger(nameof(ClientDataFileProvider));

            // Runs after the logger is created; a null or empty path is rejected at construction,
            // so Load and Save never receive it.
            if (String.IsNullOrEmpty(filePath))
            {
                throw new ArgumentException(Resources.Messages.FilePathCanNotBeEmpty, nameof(filePath));
            }

            this.filePath = filePath;

            binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new ClientDataSerializationBinder();
        }

        public ClientData Load()
        {
            ClientDataDTO dto;
            // Opening is outside the try, so a missing or inaccessible file throws to the caller.
            // Read and format failures are logged and then thrown to the caller as well.
            using (FileStream inputStream = new FileStream(filePath, FileMode.Open))
            {
                try
                {
                    // A zero-length file skips the formatter, which would throw on an empty
                    // stream.
                    dto = (inputStream.Length != 0) ? (ClientDataDTO)binaryFormatter.Deserialize(inputStream) : null;
                }
                catch (Exception ex)
                {
                    logger.LogWarning("Súbor s číselníkom údajov ({filePath}) sa nepodarilo prečítať: " + ex.Message, filePath);
                    throw;
                }
            }

            // A null DTO, from an empty file, becomes an empty model.
            ClientData model = dto?.ToModel() ?? CreateDefaultAppData();
            return model;
        }

        public void Save(ClientData appData)
        {
            if (appData == null)
            {
                throw new ArgumentNullException(nameof(appData));
            }

            ClientDataDTO dto = new ClientDataDTO(appData);

            // FileMode.Create creates the file if it is missing and truncates it otherwise, so
            // each save rewrites every entry.
            using (FileStream outputStream = new FileStream(filePath, FileMode.Create))
            {
                binaryFormatter.Serialize(outputStream, dto);
            }
        }

        private ClientData CreateDefaultAppData()
        {
            var appData = new ClientData();
            return appData;
        }

        private sealed class ClientDataSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Dictionary serialization writes its comparer and its entries as a KeyValuePair
            /// array, so those exact closed types must be allowed alongside the DTOs.
            /// </summary>
            private static readonly HashSet<Type> AllowedTypes = new HashSet<Type>
            {
                typeof(ClientDataDTO),
                typeof(ReceiptNumberSelectorDTO),
                typeof(Dictionary<ReceiptNumberSelectorDTO, uint>),
                typeof(KeyValuePair<ReceiptNumberSelectorDTO, uint>),
                typeof(KeyValuePair<ReceiptNumberSelectorDTO, uint>[]),
                EqualityComparer<ReceiptNumberSelectorDTO>.Default.GetType()
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // The lookup does not throw; an unresolvable name gives null and is rejected
                // below, together with any type outside the set.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);

                if (type == null || !(AllowedTypes.Contains(type) || type.IsPrimitive || type == typeof(string)))
                {
                    throw new SerializationException("Type '" + typeName + "' is not allowed.");
                }

                return type;
            }
        }
    }
}
