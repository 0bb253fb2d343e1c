// Stand-in for the unserved package Net.Codecrete.QrCodeGenerator: only the members the WellaLio core calls.
// The symbol is encoded by QRCoder; this class exposes its module grid without the quiet zone.
using System.Collections;
using QRCoder;

namespace Net.Codecrete.QrCodeGenerator;

public sealed class QrCode
{
    private const int QuietZone = 4;
    private readonly List<BitArray> modules;

    private QrCode(QRCodeData data)
    {
        modules = data.ModuleMatrix;
        Size = modules.Count - 2 * QuietZone;
    }

    /// <summary>The number of modules on each side of the symbol.</summary>
    public int Size { get; }

    /// <summary>True for a dark module; coordinates outside the symbol are light.</summary>
    public bool GetModule(int x, int y)
    {
        return x >= 0 && y >= 0 && x < Size && y < Size && modules[y + QuietZone][x + QuietZone];
    }

    /// <summary>
    /// Encodes the segments in the smallest version from minVersion to maxVersion that holds them.
    /// QRCoder chooses the mask itself and keeps the requested error correction level.
    /// </summary>
    public static QrCode EncodeSegments(List<QrSegment> segments, Ecc ecl, int minVersion = 1, int maxVersion = 40, int mask = -1, bool boostEcl = true)
    {
        if (segments is null) throw new ArgumentNullException(nameof(segments));
        if (ecl is null) throw new ArgumentNullException(nameof(ecl));
        if (minVersion < 1 || maxVersion > 40 || minVersion > maxVersion) throw new ArgumentOutOfRangeException(nameof(minVersion));
        string text = string.Concat(segments.Select(s => s.Text));
        using var generator = new QRCodeGenerator();
        for (int version = minVersion; version <= maxVersion; version++)
        {
            try
            {
                return new QrCode(generator.CreateQrCode(text, ecl.Level, forceUtf8: false, utf8BOM: false, eciMode: QRCodeGenerator.EciMode.Default, requestedVersion: version));
            }
            catch (QRCoder.Exceptions.DataTooLongException) when (version < maxVersion)
            {
            }
        }
        throw new QRCoder.Exceptions.DataTooLongException(ecl.Level.ToString(), "text", maxVersion);
    }

    /// <summary>The error correction level.</summary>
    public sealed class Ecc
    {
        private Ecc(QRCodeGenerator.ECCLevel level) { Level = level; }

        internal QRCodeGenerator.ECCLevel Level { get; }

        public static Ecc Low { get; } = new Ecc(QRCodeGenerator.ECCLevel.L);
        public static Ecc Medium { get; } = new Ecc(QRCodeGenerator.ECCLevel.M);
        public static Ecc Quartile { get; } = new Ecc(QRCodeGenerator.ECCLevel.Q);
        public static Ecc High { get; } = new Ecc(QRCodeGenerator.ECCLevel.H);
    }
}
