namespace WellaLio.Storage.Indexing
{
    /// <summary>
    /// Table, key and index names of the index database, as the migrations and the model snapshot
    /// create them. Renaming one makes the model differ from the database it opens.
    /// </summary>
    static class EntityConstants
    {
        /// <summary>
        /// Table names come from TableNames. Only index and key names are defined here.
        /// </summary>
        internal static class Backup
        {
            public const string Table = TableNames.Backups;

            internal static class Index
            {
                public const string Address = "BackupAddress";
            }
        }

        internal static class Certificate
        {
            public const string Table = TableNames.Certificates;

            internal static class Index
            {
                public const string Address = "CertificateAddress";
            }
        }

        internal static class Identity
        {
            public const string Table = TableNames.Identities;

            internal static class Index
            {
                public const string Address = "IdentityAddress";
            }
        }

        internal static class RegistrationRequest
        {
            public const string Table = TableNames.RegistrationRequests;

            /// <summary>
            /// The name given to the primary key constraint, not the column.
            /// </summary>
            public const string PrimaryKey = "RequestId";

            internal static class Index
            {
                public const string Address = "RequestAddress";
                public const string UUID = "RequestUuid";
                /// <summary>
                /// The database holds the string, not the constant's name, and here the two differ.
                /// Match migrations against the string.
                /// </summary>
                public const string OriginArchiveId = "RequestOriginUuidSendingCount";
                public const string CashRegisterInternalArchiveId = "RequestOrpInternalIdSendingCount";
                public const string CashRegisterExternalArchiveId = "RequestOrpExternalIdSendingCount";
                public const string CashRegisterReceiptArchiveId = "RequestOrpReceiptNumberMonthYearSendingCount";
                public const string OriginProcess = "RequestOriginUuidIsProcessed";
                public const string OriginProcessUUID = "RequestOriginUuidIsProcessedUuid";
                public const string CashRegisterOriginProcessArchive = "RequestOrpOriginUuidIsProcessedSendingCountAddress";
                /// <summary>
                /// SQLite index names share one namespace across all tables, so each name carries
                /// its table's prefix to stay distinct.
                /// </summary>
                public const string CashRegisterTypeAddress = "RequestOrpTypeAddress";
            }
        }

        internal static class RegistrationResponse
        {
            public const string Table = TableNames.RegistrationResponses;

            public const string PrimaryKey = "ResponseId";

            internal static class Index
            {
                public const string Address = "ResponseAddress";
                public const string RequestUUID = "ResponseRequestUuid";
                /// <summary>
                /// Same column shape as the request index of the same kind, with a different name
                /// because the two must not collide.
                /// </summary>
                public const string CashRegisterTypeAddress = "ResponseOrpTypeAddress";
            }
        }

        internal static class Unknown
        {
            public const string Table = TableNames.Unknowns;

            internal static class Index
            {
                public const string Address = "UnknownAddress";
            }
        }
    }
}
