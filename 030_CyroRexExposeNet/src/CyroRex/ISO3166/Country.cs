using System.Globalization;

namespace CyroRex.ISO3166;

/// <summary>
/// Formats a country is written and parsed in.
/// </summary>
public enum CountryFormat
{
    /// <summary>
    /// Alpha2 and ISO3166_1_Alpha_2 share the value 0 with TwoLetterCode, so switch arms written
    /// for TwoLetterCode also catch them. A second arm for an alias would not compile.
    /// </summary>
    TwoLetterCode = 0,
    Alpha2 = TwoLetterCode,
    ISO3166_1_Alpha_2 = TwoLetterCode,
    ThreeLetterCode = 1,
    Alpha3 = ThreeLetterCode,
    ISO3166_1_Alpha_3 = ThreeLetterCode,
    NumericCode = 2,
}

/// <summary>
/// A country of ISO 3166-1, known by its alpha-2, alpha-3 and numeric codes. default(Country) is no
/// country.
/// </summary>
public readonly struct Country : IEquatable<Country>
{
    // Each entry is alpha-2, alpha-3 and the three-digit numeric code, e.g. "SKSVK703".
    private const string Table =
        "ADAND020 AEARE784 AFAFG004 AGATG028 AIAIA660 ALALB008 AMARM051 AOAGO024 AQATA010 ARARG032 " +
        "ASASM016 ATAUT040 AUAUS036 AWABW533 AXALA248 AZAZE031 BABIH070 BBBRB052 BDBGD050 BEBEL056 " +
        "BFBFA854 BGBGR100 BHBHR048 BIBDI108 BJBEN204 BLBLM652 BMBMU060 BNBRN096 BOBOL068 BQBES535 " +
        "BRBRA076 BSBHS044 BTBTN064 BVBVT074 BWBWA072 BYBLR112 BZBLZ084 CACAN124 CCCCK166 CDCOD180 " +
        "CFCAF140 CGCOG178 CHCHE756 CICIV384 CKCOK184 CLCHL152 CMCMR120 CNCHN156 COCOL170 CRCRI188 " +
        "CUCUB192 CVCPV132 CWCUW531 CXCXR162 CYCYP196 CZCZE203 DEDEU276 DJDJI262 DKDNK208 DMDMA212 " +
        "DODOM214 DZDZA012 ECECU218 EEEST233 EGEGY818 EHESH732 ERERI232 ESESP724 ETETH231 FIFIN246 " +
        "FJFJI242 FKFLK238 FMFSM583 FOFRO234 FRFRA250 GAGAB266 GBGBR826 GDGRD308 GEGEO268 GFGUF254 " +
        "GGGGY831 GHGHA288 GIGIB292 GLGRL304 GMGMB270 GNGIN324 GPGLP312 GQGNQ226 GRGRC300 GSSGS239 " +
        "GTGTM320 GUGUM316 GWGNB624 GYGUY328 HKHKG344 HMHMD334 HNHND340 HRHRV191 HTHTI332 HUHUN348 " +
        "IDIDN360 IEIRL372 ILISR376 IMIMN833 ININD356 IOIOT086 IQIRQ368 IRIRN364 ISISL352 ITITA380 " +
        "JEJEY832 JMJAM388 JOJOR400 JPJPN392 KEKEN404 KGKGZ417 KHKHM116 KIKIR296 KMCOM174 KNKNA659 " +
        "KPPRK408 KRKOR410 KWKWT414 KYCYM136 KZKAZ398 LALAO418 LBLBN422 LCLCA662 LILIE438 LKLKA144 " +
        "LRLBR430 LSLSO426 LTLTU440 LULUX442 LVLVA428 LYLBY434 MAMAR504 MCMCO492 MDMDA498 MEMNE499 " +
        "MFMAF663 MGMDG450 MHMHL584 MKMKD807 MLMLI466 MMMMR104 MNMNG496 MOMAC446 MPMNP580 MQMTQ474 " +
        "MRMRT478 MSMSR500 MTMLT470 MUMUS480 MVMDV462 MWMWI454 MXMEX484 MYMYS458 MZMOZ508 NANAM516 " +
        "NCNCL540 NENER562 NFNFK574 NGNGA566 NINIC558 NLNLD528 NONOR578 NPNPL524 NRNRU520 NUNIU570 " +
        "NZNZL554 OMOMN512 PAPAN591 PEPER604 PFPYF258 PGPNG598 PHPHL608 PKPAK586 PLPOL616 PMSPM666 " +
        "PNPCN612 PRPRI630 PSPSE275 PTPRT620 PWPLW585 PYPRY600 QAQAT634 REREU638 ROROU642 RSSRB688 " +
        "RURUS643 RWRWA646 SASAU682 SBSLB090 SCSYC690 SDSDN729 SESWE752 SGSGP702 SHSHN654 SISVN705 " +
        "SJSJM744 SKSVK703 SLSLE694 SMSMR674 SNSEN686 SOSOM706 SRSUR740 SSSSD728 STSTP678 SVSLV222 " +
        "SXSXM534 SYSYR760 SZSWZ748 TCTCA796 TDTCD148 TFATF260 TGTGO768 THTHA764 TJTJK762 TKTKL772 " +
        "TLTLS626 TMTKM795 TNTUN788 TOTON776 TRTUR792 TTTTO780 TVTUV798 TWTWN158 TZTZA834 UAUKR804 " +
        "UGUGA800 UMUMI581 USUSA840 UYURY858 UZUZB860 VAVAT336 VCVCT670 VEVEN862 VGVGB092 VIVIR850 " +
        "VNVNM704 VUVUT548 WFWLF876 WSWSM882 YEYEM887 YTMYT175 ZAZAF710 ZMZMB894 ZWZWE716 ";

    /// <summary>
    /// Each entry is cut at fixed offsets: "SKSVK703" gives "SK", "SVK" and 703. Numeric codes are
    /// stored as integers, so leading zeros go ("004" becomes 4). The list is built once in the
    /// type initializer. A malformed entry would throw there and make every use of Country fail.
    /// </summary>
    private static readonly IReadOnlyList<Country> All = Table
        .Split(' ', StringSplitOptions.RemoveEmptyEntries)
        .Select(e => new Country(e[..2], e[2..5], int.Parse(e[5..], CultureInfo.InvariantCulture)))
        .ToList();

    private Country(string alpha2, string alpha3, int numericCode)
    {
        TwoLetterCode = alpha2;
        ThreeLetterCode = alpha3;
        NumericCode = numericCode;
    }

    public string TwoLetterCode { get; }

    public string ThreeLetterCode { get; }

    public int NumericCode { get; }

    public static IReadOnlyList<Country> GetAll() => All;

    /// <summary>
    /// default(Country) has a null TwoLetterCode, which is how a FirstOrDefault miss is recognised.
    /// </summary>
    public static Country GetByNumericCode(int numericCode) =>
        All.FirstOrDefault(c => c.NumericCode == numericCode) is { TwoLetterCode: not null } country
            ? country
            : throw new ArgumentOutOfRangeException(nameof(numericCode), numericCode, "Unknown ISO 3166-1 numeric code.");

    /// <summary>
    /// Parses a code in the given format, ignoring case.
    /// </summary>
    public static Country Parse(string value, CountryFormat format)
    {
        if (value is null) throw new ArgumentNullException(nameof(value));

        // An unknown format value, or numeric text that is not an integer, falls to default and so
        // to the FormatException below. NumberStyles.Integer allows surrounding spaces and a sign,
        // so " 703" and "0703" both find 703.
        Country found = format switch
        {
            CountryFormat.TwoLetterCode => All.FirstOrDefault(c => string.Equals(c.TwoLetterCode, value, StringComparison.OrdinalIgnoreCase)),
            CountryFormat.ThreeLetterCode => All.FirstOrDefault(c => string.Equals(c.ThreeLetterCode, value, StringComparison.OrdinalIgnoreCase)),
            CountryFormat.NumericCode when int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) => All.FirstOrDefault(c => c.NumericCode == n),
            _ => default,
        };

        return found.TwoLetterCode is not null ? found : throw new FormatException($"Unknown ISO 3166-1 code '{value}'.");
    }

    /// <summary>
    /// The numeric form is padded to three digits: 4 is written "004", which parses back to the
    /// same country.
    /// </summary>
    public string ToString(CountryFormat format) => format switch
    {
        CountryFormat.ThreeLetterCode => ThreeLetterCode,
        CountryFormat.NumericCode => NumericCode.ToString("D3", CultureInfo.InvariantCulture),
        _ => TwoLetterCode,
    };

    public override string ToString() => ToString(CountryFormat.TwoLetterCode);

    /// <summary>
    /// Equality and the hash use only the alpha-2 code. Two default values are equal and hash to 0.
    /// </summary>
    public bool Equals(Country other) => string.Equals(TwoLetterCode, other.TwoLetterCode, StringComparison.Ordinal);

    public override bool Equals(object? obj) => obj is Country other && Equals(other);

    public override int GetHashCode() => TwoLetterCode?.GetHashCode(StringComparison.Ordinal) ?? 0;

    public static bool operator ==(Country left, Country right) => left.Equals(right);

    public static bool operator !=(Country left, Country right) => !left.Equals(right);
}
