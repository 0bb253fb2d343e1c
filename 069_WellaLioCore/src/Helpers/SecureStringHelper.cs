using System;
using System.Runtime.InteropServices;
using System.Security;

namespace WellaLio.Core.Helpers
{
    /// <summary>Represents a secure string helpers.</summary>
    public static class SecureStringHelper
    {
        /// <summary>Creates a new secure string from the string.</summary>
        public static SecureString Create(string password)
        {
            if(password == null) throw new ArgumentNullException(nameof(password));

            var securePassword = new SecureString();
            // Characters are added one by one; the source string itself stays in managed memory.
            Array.ForEach(password.ToCharArray(), securePassword.AppendChar);
            // Read-only, so callers cannot change the password afterwards.
            securePassword.MakeReadOnly();
            return securePassword;
        }

        /// <summary>Creates a new secure string from the string.</summary>
        internal static SecureString CreateNullOrEmpty(string password)
        {
            if(password == null)
            {
                // Null maps to null, unlike CreateEmptyOrNull.
                return null;
            }
            else
            {
                return Create(password);
            }
        }

        /// <summary>Creates a new secure string from the string.</summary>
        internal static SecureString CreateEmptyOrNull(string password)
        {
            if(password == null)
            {
                // Null maps to an empty, writable secure string, not a read-only one.
                return new SecureString();
            }
            else
            {
                return Create(password);
            }
        }

        /// <summary>Decrypts secure string as a string.</summary>
        /// <remarks>Usage of this method is from your own responsibility.</remarks>
        public static string Decrypt(SecureString secureString)
        {
            char[] chars = null;
            // The callback copies the text into an array, because the buffer it sees is zeroed
            // once it returns.
            Decrypt<char[]>(secureString, str => chars = str.ToCharArray());

            // Null only if the callback never ran.
            if(chars == null) return null;

            return new string(chars);
        }

        /// <summary>Decrypts secure string by action.</summary>
        /// <remarks>Usage of this method is from your own responsibility.</remarks>
        public static void Decrypt(SecureString secureString, Action<string> action)
        {
            if(action == null) throw new ArgumentNullException(nameof(action));
            Decrypt<object>(secureString, str =>
            {
                action(str);
                // The result is discarded; object is only used to reuse the generic overload.
                return null;
            });
        }

        /// <summary>Decrypts secure string by action.</summary>
        /// <remarks>Usage of this method is from your own responsibility.</remarks>
        public static unsafe T Decrypt<T>(SecureString secureString, Func<string, T> action)
        {
            if(action == null) throw new ArgumentNullException(nameof(action));

            IntPtr str = IntPtr.Zero;
            string value = new string('\0', secureString?.Length ?? 0);
            // The pinned handle points to the string that the decrypted text is copied into below.
            var valueHandle = GCHandle.Alloc(value, GCHandleType.Pinned);
            try
            {
                str = Marshal.SecureStringToGlobalAllocUnicode(secureString);
                fixed(char* dest = value)
                {
                    Buffer.MemoryCopy((void*)str, dest, value.Length * sizeof(char), value.Length * sizeof(char));
                }
                // The callback must not keep the string, because its characters are overwritten in
                // the finally block.
                return action(value);
            }
            finally
            {
                fixed(char* ptr = value)
                {
                    for(int i = 0; i < value.Length; ++i)
                    {
                        // Writes zeros into the string's own memory so the plaintext does not stay
                        // on the heap.
                        ptr[i] = '\x00';
                    }
                }
                value = null;
                valueHandle.Free();
                // Zeroes the unmanaged copy and frees it; this also runs after a failed
                // conversion.
                Marshal.ZeroFreeGlobalAllocUnicode(str);
            }
        }
    }
}
