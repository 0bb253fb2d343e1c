/*
 * Maps storage settings between StorageConfiguration and a serializable DTO with nullable fields.
 * The model constructor copies every field and converts the storage model with ToStorageModel.
 * BindTo validates before writing the values back. Nullable fields are applied only when set, but
 * SerialNumber is always assigned, so a DTO without one clears the model's serial number.
 */
using System;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    public sealed class ClientStorageConfigurationDTO : ValidatableObject
    {
        public ClientStorageConfigurationDTO()
            : base(ClientStorageConfigurationDTOValidator.Instance)
        {
        }

        public ClientStorageConfigurationDTO(StorageConfiguration model) : this()
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            this.SerialNumber = model.SerialNumber;
            // The null-conditional access keeps a missing storage model null instead of converting
            // it.
            this.StorageModel = model.StorageModel?.ToStorageModel();
            this.IndexTableFilePath = model.IndexTableFilePath;
            this.ChduSerialPortName = model.ChduSerialPortName;
            this.ChduResponseTimeoutMilliseconds = model.ChduResponseTimeoutMilliseconds;
            this.ChduPrinterBaudRate = model.ChduPrinterBaudRate;
        }

        public string SerialNumber { get; set; }

        public StorageModel? StorageModel { get; set; }

        public string IndexTableFilePath { get; set; }

        public string ChduSerialPortName { get; set; }

        public int? ChduResponseTimeoutMilliseconds { get; set; }

        public int? ChduPrinterBaudRate { get; set; }

        public void BindTo(StorageConfiguration model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            this.EnsureValidity();

            model.SerialNumber = this.SerialNumber;

            if (this.StorageModel.HasValue)
            {
                // The same-named conversion runs in the reverse direction here, turning the DTO's
                // StorageModel back into the model's own type.
                model.StorageModel = this.StorageModel.Value.ToStorageModel();
            }

            // Reference fields are tested only for null, so an empty string is still copied over
            // the model's value.
            if (this.IndexTableFilePath != null)
            {
                model.IndexTableFilePath = this.IndexTableFilePath;
            }

            if (this.ChduSerialPortName != null)
            {
                model.ChduSerialPortName = this.ChduSerialPortName;
            }

            if (this.ChduResponseTimeoutMilliseconds.HasValue)
            {
                model.ChduResponseTimeoutMilliseconds = this.ChduResponseTimeoutMilliseconds.Value;
            }

            if (this.ChduPrinterBaudRate.HasValue)
            {
                model.ChduPrinterBaudRate = this.ChduPrinterBaudRate.Value;
            }
        }
    }
}
