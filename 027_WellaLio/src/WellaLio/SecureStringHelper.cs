using CommunityToolkit.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security;

namespace WellaLio;

public static class SecureStringHelper
{
    /// <summary>
    /// Checks whether two <see cref="SecureString"/> instances have the same value.
    /// </summary>
    /// <param name="first">The input <see cref="SecureString"/> instance to check.</param>
    /// <param name="second">The other <see cref="SecureString"/> instance to check.</param>
    /// <returns>Whether or not <paramref name="first"/> and <paramref name="second"/> have the same value.</returns>
    public static bool Equals(SecureString? first, SecureString? second)
    {
        // The same reference, including both null, counts as equal without reading either value.
        if (ReferenceEquals(first, second))
        {
            return true;
        }

        if (first is null || second is null)
        {
            return false;
        }

        // Neither argument is null here, so both conversions return text, which is then compared
        // ordinally.
        string firstString = ToString(first)!;
        string secondString = ToString(second)!;

        return StringComparer.Ordinal.Equals(firstString, secondString);
    }

    public static SecureString FromString(string password)
    {
        if (password is null)
        {
            throw new ArgumentNullException(nameof(password));
        }

        SecureString secureString = new();

        foreach (char c in password)
        {
            secureString.AppendChar(c);
        }

        // Made read-only so callers cannot append to or change the stored password.
        secureString.MakeReadOnly();

        return secureString;
    }

    [return: NotNullIfNotNull("password")]
    internal static SecureString? ToSecureString(string? password)
    {
        if (password is null)
        {
            return null;
        }

        return FromString(password);
    }

    /// <summary>
    /// Null becomes an empty SecureString rather than null, unlike ToSecureString.
    /// </summary>
    internal static SecureString FromNullableString(string? password)
    {
        if (password is null)
        {
            return new SecureString();
        }

        return FromString(password);
    }

    /// <summary>
    /// Converts an input <see cref="SecureString"/> instance into a <see cref="string"/> instance.
    /// </summary>
    /// <param name="secureString">The input <see cref="SecureString"/> instance to read from.</param>
    /// <remarks>
    /// This method will copy the contents of the input <see cref="SecureString"/> instance,
    /// and return it as a <see cref="string"/>. It should not be used unless strictly necessary.
    /// </remarks>
    public static string? ToString(SecureString? secureString)
    {
        char[]? result = null;

        if (secureString is null)
        {
            return null;
        }

        result = null;
        // The characters are copied out inside the callback because the string handed to it is
        // wiped once the callback returns.
        UsePlainText(secureString, pwd => result = pwd.ToCharArray());

        if (result is null)
        {
            return null;
        }

        return new string(result);
    }

    internal static void InvokeWithPlainText(SecureString s, Action<string> useString)
    {
        Guard.IsNotNull(useString);

        UsePlainText<object?>(s, str =>
        {
            useString(str);
            return null;
        });
    }

    /// <summary>
    /// Decrypts into unmanaged memory and passes the text to the callback as a string. Afterwards
    /// the string is zeroed and the unmanaged copy freed, so the callback must not keep that
    /// string. Only a value derived from it, as returned, stays usable.
    /// </summary>
    internal static T? UsePlainText<T>(SecureString s, Func<string, T> useString)
    {
        Guard.IsNotNull(s);
        Guard.IsNotNull(useString);

        IntPtr ptr = IntPtr.Zero;
        string secureStringContent = new string('\0', s.Length);

        var handle = GCHandle.Alloc(secureStringContent, GCHandleType.Pinned);

        try
        {
            ptr = Marshal.SecureStringToGlobalAllocUnicode(s);
            unsafe
            {
                fixed (char* dest = secureStringContent)
                {
                    Buffer.MemoryCopy((void*)ptr, dest, secureStringContent.Length * sizeof(char), secureStringContent.Length * sizeof(char));
                }
            }

            return useString(secureStringContent);
        }
        finally
        {
            // Runs even when the callback throws, so the plain text is always overwritten with
            // zeros.
            unsafe
            {
                fixed (char* start = secureStringContent)
                {
                    for (int i = 0; i < secureStringContent.Length; i++)
                    {
                        start[i] = '\0';
                    }
                }
            }

#pragma warning disable
            secureStringContent = null;
#pragma warning restore
            handle.Free();
            // Zeroes and frees the unmanaged copy made by SecureStringToGlobalAllocUnicode.
            Marshal.ZeroFreeGlobalAllocUnicode(ptr);
        }
    }
}
