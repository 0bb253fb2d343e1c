/*
 * Stock transfer subtypes, each with its own numeric value as its text export code. Members 1 to
 * 10 are named as incomes, including InitialState at 7, and 11 to 17 as outcomes. Numeric values
 * and attribute texts are set independently, so edit both together to keep them equal.
 */
using CyroRex.KrosOmegaClient.Attributes;

namespace CyroRex.KrosOmegaClient.Models
{
    public enum StockTransferSubType
    {
        [ExportValue("1")]
        DomesticIncome = 1,

        [ExportValue("2")]
        ForeignIncome = 2,

        [ExportValue("3")]
        IncomeFromAnotherStock = 3,

        [ExportValue("4")]
        IncomeFromRefund = 4,

        [ExportValue("5")]
        IncomeFromStockTakingOverage = 5,

        [ExportValue("6")]
        OtherIncome = 6,

        [ExportValue("7")]
        InitialState = 7,

        [ExportValue("8")]
        IncomeFromCashRegisterRefund = 8,

        [ExportValue("9")]
        IncomePriceCorrection = 9,

        [ExportValue("10")]
        IncomeFromStockTakingResult = 10,

        [ExportValue("11")]
        OutcomeDomesticOrForeign = 11,

        [ExportValue("12")]
        OutcomeToAnotherStock = 12,

        [ExportValue("13")]
        OutcomeRefund = 13,

        [ExportValue("14")]
        OutcomeFromStockTakingShortage = 14,

        [ExportValue("15")]
        OutcomeConsumption = 15,

        [ExportValue("16")]
        OtherOutcome = 16,

        [ExportValue("17")]
        OutcomeFromCashRegister = 17
    }
}
