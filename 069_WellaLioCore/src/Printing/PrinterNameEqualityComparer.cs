/*
 * Compares printer names by handing equality to PrinterName.Equals and hashing to the instance's
 * own hash. A null name hashes to 0, so null can be used with hashed collections without throwing.
 * A single shared Instance avoids creating a new comparer for each use.
 */
using System.Collections.Generic;

namespace WellaLio.Core.Printing
{
    public sealed class PrinterNameEqualityComparer : IEqualityComparer<PrinterName>
    {
        private static readonly PrinterNameEqualityComparer _instance = new PrinterNameEqualityComparer();

        public bool Equals(PrinterName x, PrinterName y)
        {
            return PrinterName.Equals(x, y);
        }

        public int GetHashCode(PrinterName cashRegisterCode)
        {
            if (cashRegisterCode is null)
            {
                return 0;
            }
            return cashRegisterCode.GetHashCode();
        }

        public static PrinterNameEqualityComparer Instance => _instance;
    }
}
