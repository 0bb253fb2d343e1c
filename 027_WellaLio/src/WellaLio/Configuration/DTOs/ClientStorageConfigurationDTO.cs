/*
 * Holds storage settings in a nullable, validatable form and converts them to and from
 * StorageConfiguration. A DTO is filled either from a StorageConfiguration or by copying another
 * DTO. ToStorageConfiguration first runs validation through EnsureValidity, then fills any unset
 * serial port, timeout or baud rate from StorageConfiguration's defaults. DTOs made with the
 * parameterless constructor are checked by ClientStorageConfigurationValidator.Instance.
 */
using System;
using FluentValidation;
using WellaLio.Validation;
using ReceiptMapping;

namespace WellaLio.Configuration.DTOs {
    public sealed class ClientStorageConfigurationDTO : ValidatableObject, IDeepCloneable<ClientStorageConfigurationDTO> {
        private string? _serialNumber;

        public ClientStorageConfigurationDTO()
            : base(ClientStorageConfigurationValidator.Instance) {
        }

        /// <summary>
        /// Copy constructor behind DeepClone; it gives the source DTO to the base constructor
        /// instead of a validator, then copies every property.
        /// </summary>
        public ClientStorageConfigurationDTO(ClientStorageConfigurationDTO dto)
            : base(dto) {
            if (dto is null) {
                throw new ArgumentNullException(nameof(dto));
            }

            SerialNumber = dto.SerialNumber;
            StorageModel = dto.StorageModel;
            IndexTableFilePath = dto.IndexTableFilePath;
            ChduSerialPortName = dto.ChduSerialPortName;
            ChduResponseTimeoutMilliseconds = dto.ChduResponseTimeoutMilliseconds;
            ChduPrinterBaudRate = dto.ChduPrinterBaudRate;
        }

        /// <summary>
        /// Chains to the parameterless constructor so the shared validator is attached; the
        /// configuration's Location becomes ChduSerialPortName.
        /// </summary>
        public ClientStorageConfigurationDTO(StorageConfiguration configuration) : this() {
            if (configuration is null) {
                throw new ArgumentNullException(nameof(configuration));
            }

            SerialNumber = configuration.SerialNumber;
            StorageModel = configuration.StorageModel;
            IndexTableFilePath = configuration.IndexTableFilePath;
            ChduSerialPortName = configuration.Location;
            ChduResponseTimeoutMilliseconds = configuration.ChduResponseTimeoutMilliseconds;
            ChduPrinterBaudRate = configuration.ChduPrinterBaudRate;
        }

        public string? SerialNumber { get => _serialNumber; set => _serialNumber = value; }

        public StorageModel StorageModel { get; set; }
        public string? IndexTableFilePath { get; set; }
        public string? ChduSerialPortName { get; set; }
        public int? ChduResponseTimeoutMilliseconds { get; set; }
        public int? ChduPrinterBaudRate { get; set; }

        /// <summary>
        /// Validation runs before mapping; unset values fall back to defaults, e.g. a null
        /// ChduSerialPortName gives Location = DefaultChduSerialPortName, while a timeout of 500
        /// stays 500.
        /// </summary>
        internal StorageConfiguration ToStorageConfiguration() {
            EnsureValidity();

            return new StorageConfiguration {
                SerialNumber = SerialNumber!,
                StorageModel = StorageModel,
                IndexTableFilePath = IndexTableFilePath,
                Location = ChduSerialPortName ?? StorageConfiguration.DefaultChduSerialPortName,
                ChduResponseTimeoutMilliseconds =
                    ChduResponseTimeoutMilliseconds ?? StorageConfiguration.DefaultChduResponseTimeoutMilliseconds,
                ChduPrinterBaudRate = ChduPrinterBaudRate ?? StorageConfiguration.DefaultChduPrinterBaudRate
            };
        }

        /// <summary>
        /// Builds a separate DTO through the copy constructor; the non-generic interface member
        /// below forwards here.
        /// </summary>
        public ClientStorageConfigurationDTO DeepClone() => new ClientStorageConfigurationDTO(this);

        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
