using System;
using System.Runtime.Serialization;
using WellaLio.Core.Data;

namespace WellaLio.Core.Exceptions
{
    /// <summary>
    /// Represents an base class for errors while working with certificates.
    /// </summary>
    [Serializable]
    public class CertificateException : Exception
    {
        /// <summary>
        /// Null when the exception was built without a cash register code.
        /// </summary>
        public ORPCode CashRegisterCode { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateException"/> class.
        /// </summary>
        public CertificateException()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateException"/> class with a specified message that describes the current exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        public CertificateException(string message) : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateException"/> class with a specified message 
        /// that describes the current exception and error cash register code context.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="cashRegisterCode">An error cash register code information context</param>
        public CertificateException(string message, ORPCode cashRegisterCode) : base(message)
        {
            // Only the constructors that take a code set it; every other constructor leaves it
            // null.
            CashRegisterCode = cashRegisterCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateException"/> class with a specified message 
        /// that describes the current exception and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="innerException">An error occurred</param>
        public CertificateException(string message, Exception innerException) : base(message, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateException"/> class with a specified message 
        /// that describes the current exception, error cash register code context and a reference to the inner exception 
        /// that is the cause of this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="cashRegisterCode">An error cash register code information context</param>
        /// <param name="innerException">An error occurred</param>
        public CertificateException(string message, ORPCode cashRegisterCode, Exception innerException) : base(message, innerException)
        {
            // Same rule as the two-argument form: the inner exception does not affect whether the
            // code is stored.
            CashRegisterCode = cashRegisterCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateException"/> class with serialized data.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object that holds the serialized object data of the exception being thrown.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">The info parameter is null.</exception>
        /// <exception cref="SerializationException">The class name is null or <see cref="Exception.HResult"/> is zero (0).</exception>
        protected CertificateException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The base constructor runs before this check, so a null info is rejected by the base
            // before this line is reached.
            if (info == null) throw new ArgumentNullException(nameof(info));
            // The code is read back as a string and converted, so ORPCode must round-trip through
            // its string form for deserialisation to restore it.
            CashRegisterCode = (ORPCode)info.GetString(nameof(CashRegisterCode));
        }

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> object what error code context detail with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">The info parameter is a null reference (Nothing in Visual Basic). </exception>
        /// <exception cref="SecurityException">The caller does not have the required permission.</exception>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The value stored here must be readable by GetString in the deserialising constructor
            // under the same name.
            if (info == null) throw new ArgumentNullException(nameof(info));
            base.GetObjectData(info, context);
            // The name must match the key read back in the deserialising constructor, or
            // deserialisation fails.
            info.AddValue(nameof(CashRegisterCode), CashRegisterCode);
        }
    }

    /// <summary>
    /// Represents an error for a certificate that has exceeded its validity period.
    /// </summary>
    [Serializable]
    public class CertificateExpiredException : CertificateException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateExpiredException"/> class.
        /// </summary>
        public CertificateExpiredException() : base(GetMessage())
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateExpiredException"/> class with a specified message that describes the current exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        public CertificateExpiredException(string message) : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateExpiredException"/> class with a specified message 
        /// that describes the current exception and error cash register code context.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="cashRegisterCode">An error cash register code information context</param>
        public CertificateExpiredException(string message, ORPCode cashRegisterCode) : base(message, cashRegisterCode)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateExpiredException"/> class with a specified message 
        /// that describes the current exception and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="innerException">An error occurred</param>
        public CertificateExpiredException(string message, Exception innerException) : base(message, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateExpiredException"/> class with a specified message 
        /// that describes the current exception, error cash register code context and a reference to the inner exception 
        /// that is the cause of this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="cashRegisterCode">An error cash register code information context</param>
        /// <param name="innerException">An error occurred</param>
        public CertificateExpiredException(string message, ORPCode cashRegisterCode, Exception innerException) : base(message, cashRegisterCode, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateExpiredException"/> class with serialized data.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object that holds the serialized object data of the exception being thrown.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object that contains contextual information about the source or destination.</param>
        /// <exception cref="System.ArgumentNullException">The info parameter is null.</exception>
        /// <exception cref="System.Runtime.Serialization.SerializationException">The class name is null or <see cref="Exception.HResult"/> is zero (0).</exception>
        protected CertificateExpiredException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">The info parameter is a null reference (Nothing in Visual Basic). </exception>
        /// <exception cref="SecurityException">The caller does not have the required permission.</exception>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // No extra state is added, so this only passes through to the base, which already
            // stores the cash register code.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Without a code the message is the general expired text; with one it names the register.
        /// </summary>
        private static string GetMessage(ORPCode cashRegisterCode = null)
        {
            if (cashRegisterCode == null)
                return "Certifikát je exspirovaný.";
            else
                return string.Format("Certifikát pre kód pokladnice '{0}' je exspirovaný.", cashRegisterCode);
        }

        /// <summary>
        /// Create an instance of <see cref="CertificateExpiredException"/> type.
        /// </summary>
        /// <param name="cashRegisterCode">An error cash register code information context.</param>
        /// <returns></returns>
        public static CertificateExpiredException Create(ORPCode cashRegisterCode)
        {
            // Both the message and the CashRegisterCode property get the same code, so handlers
            // can read it without parsing the text.
            var message = GetMessage(cashRegisterCode);
            return new CertificateExpiredException(message, cashRegisterCode);
        }

        /// <summary>
        /// Create an instance of <see cref="CertificateExpiredException"/> type.
        /// </summary>
        /// <param name="cashRegisterCode">An error cash register code information context.</param>
        /// <param name="innerException">An error occurred.</param>
        /// <returns></returns>
        public static CertificateExpiredException Create(string cashRegisterCode, Exception innerException)
        {
            // The string is converted to ORPCode before use; how a null or malformed string
            // converts is left to that conversion.
            var code = (ORPCode)cashRegisterCode;
            var message = GetMessage(code);
            return new CertificateExpiredException(message, code, innerException);
        }
    }
}
