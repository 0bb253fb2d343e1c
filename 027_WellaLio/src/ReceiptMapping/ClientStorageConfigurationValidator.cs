/*
 * Validates client storage configuration DTOs with FluentValidation rules that only check a field
 * when it is set, so a partly filled DTO passes as long as each supplied value is well formed. The
 * constructor registers the rules. The static Instance is built without an environment, and the
 * DTO's parameterless constructor passes it to its base.
 */
using FluentValidation;
using WellaLio;
using WellaLio.Configuration.DTOs;
using WellaLio.Validation;
using WellaLio.Configuration;

namespace ReceiptMapping {
    internal sealed class ClientStorageConfigurationValidator : FluentValidator<ClientStorageConfigurationDTO> {
        private static readonly ClientStorageConfigurationValidator _instance = new ClientStorageConfigurationValidator();

        public ClientStorageConfigurationValidator(GarleLiaEnvironment? environment = default) {
            // Image and in-memory storage models are rejected only when Production is passed in;
            // the shared Instance has the default null environment, so this rule does not fire for
            // it.
            RuleFor(s => s.StorageModel)
                .Must(s => s != StorageModel.ChduLiteImage && s != StorageModel.ChduSkImage && s!= StorageModel.SwissBitImage && s != StorageModel.InMemory)
                   .When(s => s.StorageModel != null && environment == GarleLiaEnvironment.Production)
                .WithMessage($"{StorageModel.ChduLiteImage}, {StorageModel.ChduSkImage}, {StorageModel.SwissBitImage} " +
                             $"and {StorageModel.InMemory} storage models are not supported.");

            // A serial number that is supplied must not be empty or whitespace; a null one is
            // accepted here.
            RuleFor(s => s.SerialNumber)
                .NotEmpty()
                .When(s => s.SerialNumber != null);

            RuleFor(s => s.ChduSerialPortName)
                .IsStorageLocation()
                .When(s => s.ChduSerialPortName != null);

            // If set, the timeout must be positive, as must the baud rate below, so 0 or -1 fails;
            // null stays allowed so ToStorageConfiguration can apply a default.
            RuleFor(s => s.ChduResponseTimeoutMilliseconds)
                .GreaterThan(0)
                   .When(s => s.ChduResponseTimeoutMilliseconds != null);

            RuleFor(s => s.ChduPrinterBaudRate)
                .GreaterThan(0)
                   .When(s => s.ChduPrinterBaudRate != null);
        }

        public static ClientStorageConfigurationValidator Instance => _instance;
    }
}
