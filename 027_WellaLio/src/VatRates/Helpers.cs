/*
 * Small stateless extension helpers for the VatRates code. They cover culture-invariant number
 * formatting and building receipt identifiers and a validation code from a receipt registration
 * request. They also classify register states as final or not, release a semaphore without
 * throwing once it is disposed, check type assignability generically, build three-part version
 * strings and convert a BouncyCastle X509Name into the .NET distinguished-name type. No method
 * keeps state between calls.
 */
using System;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using CommunityToolkit.Diagnostics;
using WellaLio;
using Org.BouncyCastle.Asn1.X509;
using WellaLio.Core.Data;

namespace VatRates;

internal static class InvariantFormatExtensions
{
    #region string ToInvariantString()
    internal static string ToInvariantString(this byte @this) => 
        @this.ToString(CultureInfo.InvariantCulture);
    #endregion

    #region string ToInvariantString()
    internal static string ToInvariantString(this int @this) => 
        @this.ToString(CultureInfo.InvariantCulture);
    #endregion

    #region string ToInvariantString()
    internal static string ToInvariantString(this uint @this) =>
        @this.ToString(CultureInfo.InvariantCulture);
    #endregion

    #region string ToInvariantString(string? format)
    /// <summary>
    /// This overload accepts any IFormattable, including reference types, so a null receiver is
    /// rejected before the format string is applied.
    /// </summary>
    internal static string ToInvariantString(this IFormattable @this, string format)
    {
        if (@this is null)
        {
            throw new ArgumentNullException(nameof(@this));
        }

        return @this.ToString(format, CultureInfo.InvariantCulture);
    }
    #endregion
}

internal static class ReceiptIdExtensions
{
    #region ReceiptId ToReceiptId()
    public static ReceiptId ToReceiptId(this ReceiptRegistrationRequestReceipt @this)
    {
        if (@this is null)
        {
            throw new ArgumentNullException(nameof(@this));
        }

        // The id carries the cash register code, the Year and Month cast from CreateDate's year
        // and month, and the receipt number.
        return new(@this.CashRegisterCode, (Year)@this.CreateDate.Year, (Month)@this.CreateDate.Month, @this.ReceiptNumber);
    }
    #endregion

    #region ReceiptNumberId ToReceiptNumberId()
    public static ReceiptNumberId ToReceiptNumberId(this ReceiptRegistrationRequestReceipt @this)
    {
        if (@this is null)
        {
            throw new ArgumentNullException(nameof(@this));
        }

        // Holds the same period and receipt number as ToReceiptId but leaves out the cash register
        // code.
        return new((Year)@this.CreateDate.Year, (Month)@this.CreateDate.Month, @this.ReceiptNumber);
    }
    #endregion

    #region ReceiptValidationCode ToValidationCode()
    public static ReceiptValidationCode ToValidationCode(this ReceiptRegistrationRequestReceipt @this)
    {
        if (@this is null)
        {
            throw new ArgumentNullException(nameof(@this));
        }

        return new(@this.OKP, @this.PKP);
    }
    #endregion
}

internal static class RegisterStateExtensions
{
    #region bool IsFinal
    /// <summary>
    /// Processed, Canceled and Faulted are final; every other state gives false.
    /// </summary>
    public static bool IsFinal(this RegisterState @this) => @this is RegisterState.Processed or RegisterState.Canceled or RegisterState.Faulted;
    #endregion
}

internal static class SemaphoreExtensions
{
    #region bool TryRelease()
    public static bool TryRelease(this SemaphoreSlim @this) => TryRelease(@this, out _);
	#endregion

    #region bool TryRelease(out int previousCount)
    public static bool TryRelease(this SemaphoreSlim @this, out int previousCount)
    {
        try
        {
            // Release can also throw SemaphoreFullException when the semaphore is already at its
            // maximum count. That exception is not caught here and still reaches the caller.
            previousCount = @this!.Release();

            return true;
        }
        catch (ObjectDisposedException)
        {
        }

        // On a disposed semaphore, previousCount is 0 and false is returned, so callers can tell a
        // skipped release from a real one.
        previousCount = 0;

        return false;
    }
	#endregion
}

internal static class TypeExtensions
{
    #region bool IsAssignableTo(Type type)
    /// <summary>
    /// Reads as "this type is assignable to T", so a type that derives from or implements T returns
    /// true.
    /// </summary>
    public static bool IsAssignableTo<T>(this Type @this)
    {
        return typeof(T).IsAssignableFrom(@this);
    }
    #endregion
}

internal static class VersionExtensions
{
    #region string ToVersionString()
    public static string ToVersionString(this Version @this)
    {
        Guard.IsNotNull(@this, nameof(@this));

        // Get maps an undefined part (-1) to 0, so new Version(2, 1) yields "2.1.0".
        var major = Get(@this.Major);
        var minor = Get(@this.Minor);
        var build = Get(@this.Build);

        #region Check
        // Only major.minor.build are emitted, so a defined revision is refused rather than
        // dropped; new Version(1, 2, 3, 4) throws here.
        if (@this.Revision != -1)
        {
            throw new ArgumentException(message: "revision must be -1 (not defined).", nameof(@this));
        }
        if(@this.MajorRevision != -1)
        {
            throw new ArgumentException(message: "major revision must be -1 (not defined).", nameof(@this));
        }
        if(@this.MinorRevision != -1)
        {
            throw new ArgumentException(message: "minor revision must be -1 (not defined).", nameof(@this));
        }
        #endregion

        return $"{major}.{minor}.{build}";

        static int Get(int part)
        {
            return part is -1 ? 0 : part;
        }
    }
    #endregion
}

internal static class X509NameExtensions
{
    #region X500DistinguishedName ToDistinguishedName()
    /* From https://docs.microsoft.com/en-us/dotnet/api/system.security.cryptography.x509certificates.x500distinguishedname.-ctor?view=net-5.0#System_Security_Cryptography_X509Certificates_X500DistinguishedName__ctor(System_Byte___):
     * "constructs an X.500 distinguished name object from encoded data"
     */
    public static X500DistinguishedName ToDistinguishedName(this X509Name @this)
    {
        // GetEncoded returns the DER encoding of the name, which the X500DistinguishedName
        // constructor parses.
        return new X500DistinguishedName(@this.GetEncoded());
    }
    #endregion
}
