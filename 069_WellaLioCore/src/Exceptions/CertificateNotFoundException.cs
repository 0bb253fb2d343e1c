using System;
using System.Runtime.Serialization;
using WellaLio.Core.Data;

namespace WellaLio.Core.Exceptions
{
    /// <summary>
    /// Represents an error for a certificate that hasn't been found in the certificate store.
    /// </summary>
    [Serializable]
    public class CertificateNotFoundException : CertificateException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateNotFoundException"/> class.
        /// </summary>
        public CertificateNotFoundException() : base(GetMessage())
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateNotFoundException"/> class with a specified message that describes the current exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        public CertificateNotFoundException(string message) : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateNotFoundException"/> class with a specified message 
        /// that describes the current exception and certificate alias context.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="alias">An alias of the certificate</param>
        public CertificateNotFoundException(string message, string alias) : base(message, (ORPCode)alias)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateNotFoundException"/> class with a specified message 
        /// that describes the current exception and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="innerException">An error occurred</param>
        public CertificateNotFoundException(string message, Exception innerException) : base(message, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateNotFoundException"/> class with a specified message 
        /// that describes the current exception, certificate alias context and a reference to the inner exception 
        /// that is the cause of this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="alias">An alias of the certificate</param>
        /// <param name="innerException">An error occurred</param>
        public CertificateNotFoundException(string message, string alias, Exception innerException) : base(message, (ORPCode)alias, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateNotFoundException"/> class with serialized data.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object that holds the serialized object data of the exception being thrown.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object that contains contextual information about the source or destination.</param>
        /// <exception cref="System.ArgumentNullException">The info parameter is null.</exception>
        /// <exception cref="System.Runtime.Serialization.SerializationException">The class name is null or <see cref="Exception.HResult"/> is zero (0).</exception>
        protected CertificateNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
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
            // Passes through to the base, which stores the alias as the cash register code.
            base.GetObjectData(info, context);
        }
 
        /// <summary>
        /// A null alias gives the general not-found message; otherwise the alias is quoted in the
        /// text.
        /// </summary>
        private static string GetMessage(string alias = null)
        {
            if (alias == null)
                return "Certifikát nebol nájdený.";
            else
                return "Certifikát s aliasom '" + alias + "' nebol nájdený.";
        }

        /// <summary>
        /// Create an instance of <see cref="CertificateNotFoundException"/> type.
        /// </summary>
        /// <param name="alias"></param>
        /// <returns></returns>
        public static CertificateNotFoundException Create(string alias)
        {
            // The alias is also kept as CashRegisterCode through the constructor's conversion to
            // ORPCode.
            var message = GetMessage(alias);
            return new CertificateNotFoundException(message, alias);
        }

        /// <summary>
        /// Creates an instance of <see cref="CertificateNotFoundException"/> type.
        /// </summary>
        /// <param name="alias"></param>
        /// <param name="innerException"></param>
        /// <returns></returns>
        public static CertificateNotFoundException Create(string alias, Exception innerException)
        {
            var message = GetMessage(alias);
            // Same as the single-argument form but keeps the cause as the inner exception.
            return new CertificateNotFoundException(message, alias, innerException);
        }
    }
}
