namespace WellaLio;
#nullable enable

/// <summary>
/// Equality compares Connection and Text by content. The init setters let a with-expression replace
/// either value without going through the constructor.
/// </summary>
public sealed record PrinterInfo
{
    /// <summary>Инициализирует экземпляр класса <see cref="PrinterInfo"/>.</summary>
    /// <param name="Connection">Информация для подключения к ККМ.</param>
    /// <param name="Text">Информация текста, печатаемого на ККМ.</param>
    public PrinterInfo(PosPrinterConnection? Connection, PrinterTextInfo Text)
    {
        this.Connection = Connection;
        this.Text = Text;
    }

    /// <summary>Информация для подключения к ККМ.</summary>
    /// <value>Информация для подключения к ККМ.</value>
    public PosPrinterConnection? Connection { get; init; }

    /// <summary>Информация текста, печатаемого на ККМ.</summary>
    /// <value>Информация текста, печатаемого на ККМ.</value>
    public PrinterTextInfo Text { get; init; }

    /// <summary>
    /// Written out by hand because a record with a non-positional constructor gets no generated
    /// Deconstruct. This lets it be split as var (connection, text) = info.
    /// </summary>
    public void Deconstruct(out PosPrinterConnection? Connection, out PrinterTextInfo Text)
    {
        Connection = this.Connection;
        Text = this.Text;
    }
}
