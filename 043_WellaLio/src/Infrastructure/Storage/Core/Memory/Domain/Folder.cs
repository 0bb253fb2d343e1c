using System;
using System.Linq;
using WellaLio.Core.Data;

namespace WellaLio.Infrastructure.Storage.Core.Memory.Domain
{
    /// <summary>
    /// Header of a stored memory entry. OriginUUID falls back to UUID for a first upload, so
    /// grouping by OriginUUID gathers a request with all its reuploads. SendingCount starts at 1
    /// for a valid request, and null there marks corrupt data, not zero sends. The request-only
    /// fields read null for responses, and those documented as "otherwise null" read null for the
    /// other types as well.
    /// </summary>
    interface IWormMemoryEntryContentHeader
    {
        ///<summary>
        ///Memory entry type
        ///</summary>
        MemoryEntryType EntryType { get; }

        ///<summary>
        ///Entry created date
        ///</summary>
        DateTimeOffset CreateDate { get; }

        ///<summary>
        ///Cash register code
        ///</summary>
        ORPCode CashRegisterCode { get; }

        ///<summary>
        /// Is entry processed
        ///</summary>
        ///<remarks>
        ///For <see cref="MemoryEntryType.ReceiptRegistrationRequest"/>
        /// and <see cref="MemoryEntryType.LocationRegistrationRequest"/>,
        /// return null if invalid entry,
        /// return false if in queue,
        /// or true if processed
        ///
        ///For <see cref="MemoryEntryType.ReceiptRegistrationResponse"/>
        /// and <see cref="MemoryEntryType.LocationRegistrationResponse"/>
        /// always return null
        ///</remarks>
        bool? IsProcessed { get; }

        ///<summary>
        ///Current entry Uuid
        ///</summary>
        ///<remarks>
        ///For entries of type <see cref="MemoryEntryType.ReceiptRegistrationRequest"/>
        /// or <see cref="MemoryEntryType.LocationRegistrationRequest"/>
        /// return the value from the request body, otherwise null
        ///</remarks>
        Guid? UUID { get; }

        ///<summary>
        ///Origin entry Uuid
        ///</summary>
        ///<remarks>
        ///For entries of type <see cref="MemoryEntryType.ReceiptRegistrationRequest"/>
        /// or <see cref="MemoryEntryType.LocationRegistrationRequest"/>
        /// return the value from the request body, if not provided or entry is not reupload, then returns <see cref="UUID"/>
        /// For entries of type <see cref="MemoryEntryType.ReceiptRegistrationResponse"/>
        /// or <see cref="MemoryEntryType.LocationRegistrationResponse"/>
        /// always return null
        ///</remarks>
        Guid? OriginUUID { get; }

        ///<summary>
        ///Internal id
        ///</summary>
        ///<remarks>
        ///For entries of type <see cref="MemoryEntryType.ReceiptRegistrationRequest"/>
        /// or <see cref="MemoryEntryType.LocationRegistrationRequest"/>
        /// return the value from the request body, otherwise null
        ///</remarks>
        Guid? InternalId { get; }

        ///<summary>
        ///External id
        ///</summary>
        ///<remarks>
        ///For entries of type <see cref="MemoryEntryType.ReceiptRegistrationRequest"/>
        /// or <see cref="MemoryEntryType.LocationRegistrationRequest"/>
        /// return the value from the request body, otherwise null
        ///</remarks>
        ID ExternalId { get; }

        ///<summary>
        ///Current entry sending count
        ///</summary>
        ///<remarks>
        ///For entries of type <see cref="MemoryEntryType.ReceiptRegistrationRequest"/>
        /// or <see cref="MemoryEntryType.LocationRegistrationRequest"/>
        /// always valid number in range [1,uint.MaxValue] If data is corrupt or invalid return null
        ///For entries of type <see cref="MemoryEntryType.ReceiptRegistrationResponse"/>
        /// or <see cref="MemoryEntryType.LocationRegistrationResponse"/>
        /// always return null
        ///</remarks>
        uint? SendingCount { get; }

        ///<summary>
        ///Receipt number
        ///</summary>
        ///<remarks>
        ///For entries of type <see cref="MemoryEntryType.ReceiptRegistrationRequest"/>
        /// return the value <see cref="ReceiptRegistrationRequest.ReceiptNumber"/>,
        /// otherwise return null
        ///</remarks>
        ReceiptNumber? ReceiptNumber { get; }

        ///<summary>
        ///Receipt number id
        ///</summary>
        ///<remarks>
        ///For entries of type <see cref="MemoryEntryType.ReceiptRegistrationRequest"/>
        /// return the value <see cref="ReceiptRegistrationRequest.ReceiptNumberId"/>,
        /// otherwise return null
        ///</remarks>
        ReceiptNumberId? ReceiptNumberId { get; }

        ///<summary>
        ///Compact form of unprocessed requests signature
        ///</summary>
        string UnprocessedRequestsSignature { get; }

        /// <summary>
        /// This is the non-nullable way to read ReceiptNumberId. The out value is meaningful only
        /// when the method returns true.
        /// </summary>
        bool TryGetReceiptNumberId(out ReceiptNumberId receiptNumberId);
    }

    /// <summary>
    /// Unknown is 0, the default of an unset value. The others are numbered by position, so
    /// inserting or reordering members shifts their values.
    /// </summary>
    enum MemoryEntryType
    {
        Unknown = 0,
        ReceiptRegistrationRequest,
        ReceiptRegistrationResponse,
        LocationRegistrationRequest,
        LocationRegistrationResponse,
        /// <summary>
        /// Identity, Certificate and Backup carry none of the request fields, so the header
        /// properties documented as "otherwise null" return null for them.
        /// </summary>
        Identity,
        Certificate,
        Backup
    }
}
