using System;
using System.Globalization;
using WellaLio.Core.Data;

namespace WellaLio;

/// <summary>
/// Values shared by the client, its domain values and its validators.
/// </summary>
public static class Constants
{
    /// <summary>The earliest date a request may carry: the year the e-Kasa system started.</summary>
    public static readonly DateTimeOffset BigBang = new DateTimeOffset(2019, 1, 1, 0, 0, 0, TimeSpan.Zero);

    public static readonly CultureInfo SkSkCultureInfo = CultureInfo.GetCultureInfo("sk-SK");

    /// <summary>The e-Kasa client software (PPEKK): this product, in the version of this assembly.</summary>
    public static ProductId PPEKK { get; } = new ProductId("CyroRex garleLia", typeof(Constants).Assembly.GetName().Version!.ToString());
}
