using WellaLio.API.DTOs;
using Swashbuckle.AspNetCore.Filters;

namespace WellaLio.API.Controllers.Examples;

/// <summary>
/// Provides examples for api responses in Swagger configuration.
/// </summary>
internal sealed class PrintersControllerExamples
{
    /// <summary>
    /// Example provider for successful print response.
    /// </summary>
    internal sealed class SuccessfulPrintResultExample : IExamplesProvider<PrintResultDTO>
    {
        /// <inheritdoc/>
        public PrintResultDTO GetExamples()
        {
            return new PrintResultDTO
            {
                Printed = true
            };
        }
    }

    /// <summary>
    /// Example provider for a print response where the request was accepted but the output was not
    /// printed, shown as Printed set to false.
    /// </summary>
    internal sealed class AcceptedPrintResultExample : IExamplesProvider<PrintResultDTO>
    {
        /// <inheritdoc/>
        public PrintResultDTO GetExamples()
        {
            return new PrintResultDTO
            {
                Printed = false
            };
        }
    }

    /// <summary>
    /// Example provider for successful open drawer response.
    /// </summary>
    internal sealed class SuccessfulOpenDawerResultExample : IExamplesProvider<OpenDrawerResultDTO>
    {
        /// <inheritdoc/>
        public OpenDrawerResultDTO GetExamples()
        {
            return new OpenDrawerResultDTO
            {
                Opened = true
            };
        }
    }

    /// <summary>
    /// Example provider for an open drawer response where the request was accepted but the drawer
    /// was not opened, shown as Opened set to false.
    /// </summary>
    internal sealed class AcceptedOpenDawerResultExample : IExamplesProvider<OpenDrawerResultDTO>
    {
        /// <inheritdoc/>
        public OpenDrawerResultDTO GetExamples()
        {
            return new OpenDrawerResultDTO
            {
                Opened = false
            };
        }
    }

    /// <summary>
    /// A example provider for the <see cref="TextPrintContextDTO"/> type.
    /// </summary>
    internal sealed class TextPrintContextDTOExample : IExamplesProvider<TextPrintContextDTO>
    {
        /// <summary>
        /// Creates an example of <see cref="TextPrintContextDTO"/> type.
        /// </summary>
        /// <returns>An example.</returns>
        public TextPrintContextDTO GetExamples()
        {
            var result = new TextPrintContextDTO();

            // The text is sample content only; how it is formatted depends on the formatting
            // options described in the documentation.
            result.Text = "This is the content of non-fiscal print output. Please see formatting options in the documentation.";
            // A single Normal flag shows the simplest content setting; the property takes an
            // array, so several flags can be given together.
            result.ContentFlags = new[] { NonfiscalReceiptContentFlags.None };

            return result;
        }
    }

    /// <summary>
    /// Example provider for successful printers/status response.
    /// </summary>
    internal sealed class SuccessfulPrinterStatusDTOExample : IExamplesProvider<PrinterStatusDTO>
    {
        /// <inheritdoc/>
        public PrinterStatusDTO GetExamples()
        {
            // Idle printer with enough paper is the state a caller sees when printing can go
            // ahead.
            return new PrinterStatusDTO
            {
                State = WellaLio.Core.Data.PrinterStatus.Ready,
                PaperState = WellaLio.PrinterPaperStatus.Ready
            };
        }
    }
}
