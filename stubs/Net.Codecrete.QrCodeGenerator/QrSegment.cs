// Stand-in for the unserved package Net.Codecrete.QrCodeGenerator: only the members the WellaLio core calls.
namespace Net.Codecrete.QrCodeGenerator;

public sealed class QrSegment
{
    private QrSegment(string text) { Text = text; }

    internal string Text { get; }

    /// <summary>Splits nothing: the whole text is one segment, whose mode QRCoder picks when encoding.</summary>
    public static List<QrSegment> MakeSegments(string text)
    {
        if (text is null) throw new ArgumentNullException(nameof(text));
        return text.Length == 0 ? new List<QrSegment>() : new List<QrSegment> { new QrSegment(text) };
    }
}
