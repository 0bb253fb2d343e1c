using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

/// <summary>
/// The buttons a confirmation dialog offers, and the one the user chose.
/// </summary>
[Flags]
public enum ConfirmationButtons
{
    None = 0,

    Positive = 1,
    OkYes = Positive,
    OK = Positive,
    Yes = Positive,

    Negative = 2,
    NoCancel = Negative,
    No = Negative,

    Cancel = 4,

    OKCancel = Positive | Cancel,
    YesCancel = Positive | Cancel,
    YesNo = Positive | Negative,
    YesNoCancel = Positive | Negative | Cancel,
    All = YesNoCancel,
}
