using System;

namespace CyroRex.Common.Extensions
{
	public static class ByteArrayExtensions
	{
		#region Static Methods

		/// <summary>
		/// Converts given byte array to hexadecimal string.
		/// </summary>
		/// <param name="data">The byte array to convert.</param>
		/// <param name="lowercase">If true, string will consists of lowercase characters only.</param>
		/// <returns>The hexadecimal string.</returns>
		public static String ToHexString(this byte[] data, bool lowercase)
		{
			var stringBuilder = new System.Text.StringBuilder();

			for (int i = 0; i < data.Length; i++)
			{
				// "x2" pads each byte to two digits, e.g. 10 gives "0a", so the result is twice
				// data.Length. A null array throws.
				stringBuilder.Append(data[i].ToString(lowercase ? "x2" : "X2"));
			}

			return stringBuilder.ToString();
		}

		#endregion Static Methods
	}
}
