using System;
using System.Web.Http;

using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.Validation;

namespace CyroRex.mPOS.API.Infrastructure.Extensions
{
    /// <summary>
    /// Provides <see cref="HttpError"/> extensions.
    /// </summary>
    public static class HttpErrorExtensions
    {
        /// <summary>
        /// Every overload stores and reads the code under this one key, always as a string, so the
        /// read side can rely on a string value.
        /// </summary>
        private const string ErrorCodeKey = "Code";

        /// <summary>
        /// Adds the <see cref="ErrorCodes"/> to error data.
        /// </summary>
        /// <param name="self">The http error.</param>
        /// <param name="errorCode">Error code.</param>
        public static void SetErrorCode(this HttpError self, ErrorCodes errorCode)
        {
            // The enum is stored by its numeric value, so reading it back as int or ErrorCodes
            // gives the same number.
            self.SetErrorCode((int)errorCode);
        }

        /// <summary>
        /// Adds the <see langword="int" /> value as error into error data.
        /// </summary>
        /// <param name="self">The http error.</param>
        /// <param name="errorCode">The error code.</param>
        public static void SetErrorCode(this HttpError self, int errorCode)
        {
            self.SetErrorCode(errorCode.ToString());
        }

        /// <summary>
        /// Adds the <see langword="string"/> value as error into error data.
        /// </summary>
        /// <param name="self">The http error.</param>
        /// <param name="errorCode">The error code.</param>
        public static void SetErrorCode(this HttpError self, string errorCode)
        {
            // A null or empty code is rejected, so a stored code is never blank.
            if (errorCode.IsNullOrEmpty())
            {
                throw new ArgumentException("Error code is not provided.", nameof(errorCode));
            }

            // The indexer overwrites any earlier code rather than adding a second one.
            self[ErrorCodeKey] = errorCode;
        }

        /// <summary>
        /// Gets value indicating whether error data container has error code.
        /// </summary>
        /// <param name="self">The http error.</param>
        public static bool HasErrorCode(this HttpError self)
        {
            return self.ContainsKey(ErrorCodeKey);
        }

        /// <summary>
        /// Try get <paramref name="errorCode"/> from error data.
        /// </summary>
        /// <param name="self">The http error.</param>
        /// <param name="errorCode">The error code.</param>
        /// <returns>True if <paramref name="errorCode"/> is set, otherwise false.</returns>
        public static bool TryGetErrorCode(this HttpError self, out string errorCode)
        {
            // True means the key exists; errorCode is null when the stored value is not a string.
            bool hasError = self.TryGetValue(ErrorCodeKey, out var value);
            errorCode = value as string;
            return hasError;
        }

        /// <summary>
        /// Try get <paramref name="errorCode"/> from error data.
        /// </summary>
        /// <param name="self">The http error.</param>
        /// <param name="errorCode">The error code.</param>
        /// <returns>True if <paramref name="errorCode"/> is set, otherwise false.</returns>
        public static bool TryGetErrorCode(this HttpError self, out int errorCode)
        {
            bool hasError = self.TryGetValue(ErrorCodeKey, out var value);
            // The parse runs even when the key is missing, so a missing code passes null and gives
            // 0 instead of throwing.
            errorCode = value.ParseErrorCode();
            return hasError;
        }

        /// <summary>
        /// Try get <paramref name="errorCode"/> from error data.
        /// </summary>
        /// <param name="self">The http error.</param>
        /// <param name="errorCode">The error code.</param>
        /// <returns>True if <paramref name="errorCode"/> is set, otherwise false.</returns>
        public static bool TryGetErrorCode(this HttpError self, out ErrorCodes errorCode)
        {
            bool hasError = self.TryGetErrorCode(out int code);
            // A number outside ErrorCodes throws ArgumentException here, even though the key was
            // found.
            errorCode = code.GetErrorCode();
            return hasError;
        }

        private static int ParseErrorCode(this object value)
        {
            // The cast assumes the string form written by SetErrorCode; any other non-null type
            // throws InvalidCastException.
            string code = (string)value;

            // Non-numeric text throws FormatException; for example "404" gives 404.
            return Convert.ToInt32(code);
        }

        private static ErrorCodes GetErrorCode(this int code)
        {
            code.ValidateEnumValue<ErrorCodes>();
            return (ErrorCodes)code;
        }

        private static ValidationConstraints GetValidationErrorCode(this int code)
        {
            code.ValidateEnumValue<ValidationConstraints>();
            return (ValidationConstraints)code;
        }

        private static void ValidateEnumValue<TEnum>(this int value)
        {
            Type enumType = typeof(TEnum);

            // Enum.IsDefined checks single named values only, so a combination of flags that has
            // no name of its own is rejected.
            if (!Enum.IsDefined(enumType, value))
            {
                throw new ArgumentException($"Provided code is not specified in {enumType.Name} enum.", nameof(value));
            }
        }
    }
}
