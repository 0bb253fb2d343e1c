namespace CyroRex.Math
{
    /// <summary>
    /// Currencies by their ISO 4217 alpha-3 code, the form RegionInfo.ISOCurrencySymbol gives.
    /// </summary>
    public enum Currency
    {
        /// <summary>
        /// The underlying values follow member order, starting at AED = 0. Inserting or reordering
        /// a code changes the number of every later member, and so the meaning of any value stored
        /// as a number.
        /// </summary>
        AED, AFN, ALL, AMD, ANG, AOA, ARS, AUD, AWG, AZN,
        BAM, BBD, BDT, BGN, BHD, BIF, BMD, BND, BOB, BRL,
        BSD, BTN, BWP, BYN, BZD, CAD, CDF, CHF, CLP, CNY,
        COP, CRC, CUC, CUP, CVE, CZK, DJF, DKK, DOP, DZD,
        EGP, ERN, ETB, EUR, FJD, FKP, GBP, GEL, GHS, GIP,
        GMD, GNF, GTQ, GYD, HKD, HNL, HRK, HTG, HUF, IDR,
        ILS, INR, IQD, IRR, ISK, JMD, JOD, JPY, KES, KGS,
        KHR, KMF, KPW, KRW, KWD, KYD, KZT, LAK, LBP, LKR,
        LRD, LSL, LYD, MAD, MDL, MGA, MKD, MMK, MNT, MOP,
        MRU, MUR, MVR, MWK, MXN, MYR, MZN, NAD, NGN, NIO,
        NOK, NPR, NZD, OMR, PAB, PEN, PGK, PHP, PKR, PLN,
        PYG, QAR, RON, RSD, RUB, RWF, SAR, SBD, SCR, SDG,
        SEK, SGD, SHP, SLE, SLL, SOS, SRD, SSP, STN, SVC,
        SYP, SZL, THB, TJS, TMT, TND, TOP, TRY, TTD, TWD,
        TZS, UAH, UGX, USD, UYU, UZS, VED, VES, VND, VUV,
        WST, XAF, XCD, XDR, XOF, XPF, YER, ZAR, ZMW, ZWL
    }
}
