/*
 * Exception for a suspended client after registration of a data message failed. It can carry the
 * failed registration context, and GetObjectData and the serialization constructor round-trip that
 * context under the Registration property name. Constructors without a context leave Registration
 * null and use the generic message.
 */
using System;
using WellaLio.Core.Data;
using System.Runtime.Serialization;

namespace WellaLio.Core.Exceptions
{
    [Serializable]
    public class ClientLockedException : Exception
    {
        public ClientLockedException() : this(GetMessage())
        { }

        public ClientLockedException(string message) : base(message)
        { }

        public ClientLockedException(FailedRegisterResultContext registration) : this(GetMessage(registration), registration)
        { }

        public ClientLockedException(string message, FailedRegisterResultContext registration) : base(message)
        {
            Registration = registration;
        }

        public ClientLockedException(string message, Exception innerException) : base(message, innerException)
        { }

        public ClientLockedException(FailedRegisterResultContext registration, Exception innerException) : this(GetMessage(registration), registration, innerException)
        { }

        /// <summary>
        /// This chains to the message/innerException constructor for the base setup and then
        /// assigns Registration, as the non-inner overload does.
        /// </summary>
        public ClientLockedException(string message, FailedRegisterResultContext registration, Exception innerException) : this(message, innerException)
        {
            Registration = registration;
        }

        protected ClientLockedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // This reads the value that GetObjectData stored under the same name, so
            // FailedRegisterResultContext must itself be serializable.
            Registration = (FailedRegisterResultContext)info.GetValue(nameof(Registration), typeof(FailedRegisterResultContext));
        }

        public FailedRegisterResultContext Registration { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            base.GetObjectData(info, context);
            info.AddValue(nameof(Registration), this.Registration);
        }

        /// <summary>
        /// The message is a fixed prefix, a middle part chosen from the context, and a fixed
        /// suffix. With a context whose Error is set, the middle part names the request Id and the
        /// Error. Without a context, only a generic middle part is used.
        /// </summary>
        private static string GetMessage(FailedRegisterResultContext registrationResult = null)
        {
            string text = "GarleLia klient je pozastavený, pretože počas registrácie dátovej správy ";

            if (registrationResult != null)
            {
                // A null Error only drops the error from the text, while Request.Id is read in
                // both branches.
                if (registrationResult.Error != null)
                    text += string.Format("s identifikátorom '{0}' došlo k chybe {1}.", registrationResult.Request.Id, registrationResult.Error);
                else
                    text += string.Format("s identifikátorom '{0}' došlo k chybe.", registrationResult.Request.Id);
            }
            else
            {
                text += "došlo k chybe.";
            }

            text += " Pre registráciu ďaľších dátových správ odstráňte príčinu chyby a odošlite neodoslané dátové správy.";
            return text;
        }
    }
}
