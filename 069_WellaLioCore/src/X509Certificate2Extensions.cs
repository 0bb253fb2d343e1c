/*
 * Reads a cash-register code from the OU attribute of a certificate's subject and a tax number
 * from digits in its CN attribute. It also checks the certificate's validity window against a
 * given time. The Has and Get methods call the Try methods or the same subject lookups, so each
 * call parses the subject name again.
 */
using WellaLio.Core.Data;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace WellaLio.Core
{
    public static class X509Certificate2Extensions
    {
        public static bool HasCashRegisterCode(this X509Certificate2 self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return self.TryGetCashRegisterCode(out var _);
        }

        public static bool TryGetCashRegisterCode(this X509Certificate2 self, out ORPCode cashRegisterCode)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            var result = self.SubjectName.TryGetOrganizationUnit(out var value);
            // Any OU value is taken with no format check, so HasCashRegisterCode is true for every
            // subject that has an OU part.
            cashRegisterCode = (ORPCode)(result ? value : null);
            return result;
        }

        public static bool HasDIC(this X509Certificate2 self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return self.TryGetDIC(out var _);
        }

        public static ORPCode GetCashRegisterCode(this X509Certificate2 self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (self.SubjectName.TryGetOrganizationUnit(out var value))
            {
                return new ORPCode(value);
            }

            throw new InvalidOperationException("Certificate does NOT contain the CashRegisterCode");
        }

        public static TaxNumber GetDIC(this X509Certificate2 self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (self.TryGetDIC(out var value))
            {
                return value;
            }

            throw new InvalidOperationException("Certificate does NOT contain the DIC");
        }

        public static bool TryGetDIC(this X509Certificate2 self, out TaxNumber dic)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            //https://tools.ietf.org/html/rfc2253
            var result = self.SubjectName.TryGetCommonName(out var value);
            if (result)
            {
                // The match may start anywhere in the common name and takes the digits that follow
                // the literal text "ICA - ". A CN of "Shop ICA - 12345678" gives 12345678. A CN
                // without that text makes the method return false even though a CN exists.
                var match = Regex.Match(value, @"ICA - (\d+)");
                result = match.Success;
                value = result ? match.Groups[1].Value : null;
            }

            dic = result ? new TaxNumber(value) : null;
            return result;
        }

        public static bool IsExpired(this X509Certificate2 self, DateTimeOffset now)
                => !self.IsValid(now);

        public static bool IsValid(this X509Certificate2 self, DateTimeOffset now)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            // Both bounds are inclusive, so a now equal to NotAfter still counts as valid.
            // IsExpired is the negation, so it is also true for any time before NotBefore.
            return now >= self.NotBefore
                    && now <= self.NotAfter;
        }
    }
}
