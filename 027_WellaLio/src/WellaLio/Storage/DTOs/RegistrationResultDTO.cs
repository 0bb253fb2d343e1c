/*
 * Base for stored registration results. It holds an optional header and an optional warning, each
 * converted to its own DTO only when the model has one.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs
{
    internal abstract class RegistrationResultDTO
    {
        public RegistrationResultDTO()
        {
            
        }

        public RegistrationResultDTO(
            RegistrationResult model)
        {
            if (model == default(RegistrationResult))
            {
                throw new ArgumentNullException(nameof(model));
            }

            // A missing header or warning stays null, and derived conversions pass that null on to
            // the rebuilt result.
            if (model.Header != default)
            {
                Header = new RegistrationResultHeaderDTO(model.Header);
            }

            if (model.Warning != default)
            {
                Warning = new RegistrationResultWarningDTO(model.Warning);
            }
        }

        public RegistrationResultHeaderDTO Header { get; set; }

        public RegistrationResultWarningDTO Warning { get; set; }
    }
}
