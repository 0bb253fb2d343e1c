namespace CyroRex.EscPos.Models
{
    /// <summary>
    /// Selects the symbol kind with the ASCII codes '0' and '1'.
    /// </summary>
    enum TwoDimensionalSymbolType : int
    {
        Pdf417 = 0x30,
        QrCode = 0x31
    }

    /// <summary>
    /// Function codes are the ASCII letters 'A' to 'F', 'P' and 'Q'.
    /// </summary>
    enum Pdf417Function : int
    {
        SetColumnsCount = 0x41,
        SetRowsCount = 0x42,
        SetModuleWidth = 0x43,
        SetModuleHeight = 0x44,
        SetErrorCorrectionLevel = 0x45,
        SetOption = 0x46,
        SetSymbolStorage = 0x50,
        PrintSymbolStorage = 0x51
    }

    enum QrCodeFunction : int
    {
        SetModel = 0x41,
        SetModuleSize = 0x43,
        SetErrorCorrectionLevel = 0x45,
        SetSymbolStorage = 0x50,
        PrintSymbolStorage = 0x51
    }

    /// <summary>
    /// Wraps a PDF417 or QR function code as one byte. The only ways to build it are from those two
    /// enums.
    /// </summary>
    internal struct TwoDimensionalSymbolFunctionId
    {
        public TwoDimensionalSymbolFunctionId(Pdf417Function value)
            : this((byte)value)
        {

        }

        public TwoDimensionalSymbolFunctionId(QrCodeFunction value)
            : this((byte)value)
        {

        }

        private TwoDimensionalSymbolFunctionId(byte value)
        {
            this.Value = value;
        }

        public byte Value { get; }
    }
}
