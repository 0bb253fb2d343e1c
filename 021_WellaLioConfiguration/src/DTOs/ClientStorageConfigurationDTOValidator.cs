/*
 * Validates each storage DTO field only when it is set. It requires a non-empty serial number, a
 * serial port name accepted by IsSerialPortName, and a positive timeout and baud rate. The storage
 * model rule depends on the environment passed to the constructor and rejects the image and
 * in-memory storage kinds only for ProductionSpace.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    internal sealed class ClientStorageConfigurationDTOValidator : FluentValidator<ClientStorageConfigurationDTO>
    {
        public ClientStorageConfigurationDTOValidator(GarleLiaEnvironment? garleLiaEnvironment = default)
        {
            RuleFor(m => m.StorageModel)
               .Must(m => m != StorageModel.ChduLiteImage && m != StorageModel.ChduSkImage && m != StorageModel.InMemory)
               .WithMessage($"Úložisko typu '{StorageModel.ChduLiteImage}', '{StorageModel.ChduSkImage}' a '{StorageModel.InMemory}' môže byť použité iba pre integračné prostredie.")
               .When(m => m.StorageModel.HasValue && garleLiaEnvironment == GarleLiaEnvironment.ProductionSpace);

            RuleFor(m => m.SerialNumber)
                .NotEmpty()
                .When(m => m.SerialNumber != null);

            RuleFor(m => m.ChduSerialPortName)
                 .IsSerialPortName()
                .When(m => m.ChduSerialPortName != null);

            RuleFor(m => m.ChduResponseTimeoutMilliseconds)
                .GreaterThan(0)
               .When(m => m.ChduResponseTimeoutMilliseconds.HasValue);

            RuleFor(m => m.ChduPrinterBaudRate)
                .GreaterThan(0)
               .When(m => m.ChduPrinterBaudRate.HasValue) ;
        }

        /// <summary>
        /// Built with no environment, so the comparison with ProductionSpace is false and this
        /// instance never applies the storage model restriction.
        /// </summary>
        public static ClientStorageConfigurationDTOValidator Instance { get; } = new ClientStorageConfigurationDTOValidator();
    }
}
