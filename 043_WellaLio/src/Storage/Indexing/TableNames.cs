/*
 * Holds a connection-string salt constant and the table names of the indexing store; nameof makes
 * most names equal to their member, while the registration tables are named Requests and
 * Responses.
 */
namespace WellaLio.Storage.Indexing
{
    static class Constants
    {
        internal const string DbConnectionStringSalt = "<DB_CONNECTION_STRING_SALT>";
    }

    static class TableNames
    {
        public const string Backups = nameof(Backups);

        public const string Certificates = nameof(Certificates);

        public const string Identities = nameof(Identities);

        public const string RegistrationRequests = "Requests";

        public const string RegistrationResponses = "Responses";

        public const string Unknowns = nameof(Unknowns);
    }
}
