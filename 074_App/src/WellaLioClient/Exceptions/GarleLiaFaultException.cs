using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using FaultDetails;

namespace WellaLioClient.Exceptions
{
    /// <summary>
    /// Represents an error reported by the garleLia service.
    /// </summary>
    public sealed class GarleLiaFaultException : FaultException
    {
        private readonly int? _errorCode;

        public GarleLiaFaultException()
        { }
        internal GarleLiaFaultException(DetailedMessageFault fault, string action)
            : base(fault, action)
        {
            if (fault is null)
                throw new ArgumentNullException(Text.StringTable.GetString119());
            // ErrorCode is taken from the fault detail here, and it stays null when the
            // parameterless constructor is used.
            _errorCode = fault.GetDetailId();
        }

        /// <summary>
        /// Creates a fault with the given <paramref name="errorCode"/>, <paramref name="reason"/>, <paramref name="code"/>
        /// and <paramref name="action"/>
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="reason">The fault reason e.g. "General processing error"</param>
        /// <param name="code">The SOAP fault code</param>
        /// <param name="action">The eSlužby action name.</param>
        public GarleLiaFaultException(int errorCode, FaultReason reason, FaultCode code, string action) : base(reason, code, action)
        {
            _errorCode = errorCode;
        }

        private GarleLiaFaultException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetInt32 throws SerializationException if this entry is absent, so deserialising
            // needs the stored error code to be present.
            _errorCode = info.GetInt32(Text.StringTable.GetString120());
        }

        /// <summary>
        /// The error code reported by the garleLia service.
        /// </summary>
        public int? ErrorCode => _errorCode;
    }
}
