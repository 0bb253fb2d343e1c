/*
 * Converts between string and SecureString. ToString copies the secret into an unmanaged buffer,
 * reads it into a managed string, then zeroes and frees that buffer in finally; ToSecureString
 * rejects null and returns a read-only copy.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace CyroRex.Common.Helpers
{
	public static class SecureStringHelper
	{
		public static String ToString(SecureString data)
		{
			if (data == null)
				return null;

			if (data.Length == 0)
				return "";

			IntPtr bstr = IntPtr.Zero;
			try
			{
				bstr = SecureStringMarshal.SecureStringToGlobalAllocUnicode(data);
				return Marshal.PtrToStringUni(bstr);
			}
			finally { Marshal.ZeroFreeGlobalAllocUnicode(bstr); }
		}

		public static SecureString ToSecureString(string data)
		{
			if (data == null)
				throw new ArgumentNullException(nameof(data));

			SecureString result = new SecureString();

			foreach (var c in data)
				result.AppendChar(c);

			result.MakeReadOnly();

			return result;
		}
	}
}
