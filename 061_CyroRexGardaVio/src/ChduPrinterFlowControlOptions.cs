/*
 * Settings for SetPrinterFlowControlAsync; ReadPrinterCts defaults to false.
 */
namespace CyroRex.GardaVio {

    public sealed class ChduPrinterFlowControlOptions {

        public bool ReadPrinterCts { get; set; }

    }

}
