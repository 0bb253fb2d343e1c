/*
 * Mirrors the domain POS printing options in JSON: drawer opening, logo printing and the logo's
 * memory address. Each is optional and copied across unchanged in both directions.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class RegisterReceiptPosPrintContextOptionsDTO
{
    public RegisterReceiptPosPrintContextOptionsDTO() { }
    public RegisterReceiptPosPrintContextOptionsDTO(PosPrintingOptions options)
    {
        Guard.IsNotNull(options);

        OpenDrawer = options.OpenDrawer;
        PrintLogo = options.PrintLogo;
        LogoMemoryAddress = options.LogoMemoryAddress;
    }

    /// <summary>
    /// Each flag is nullable so JSON can leave it out; null is passed on as is instead of being
    /// turned into false.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public bool? OpenDrawer { get; set; } = null;

    [JsonProperty(Required = Required.Default)]
    public bool? PrintLogo { get; set; }

    /// <summary>
    /// As a byte the address holds 0 to 255, so a JSON number such as 300 cannot be read into it.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public byte? LogoMemoryAddress { get; set; }

    internal PosPrintingOptions ToPrintingOptions() =>
        new()
        {
            OpenDrawer = OpenDrawer,
            PrintLogo = PrintLogo,
            LogoMemoryAddress = LogoMemoryAddress
        };
}
