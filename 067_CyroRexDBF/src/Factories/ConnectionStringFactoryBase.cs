/*
 * Picks the name of an installed OLE DB database engine provider, trying the Jet or ACE family
 * first according to the lookup option and falling back to the other family. TryGetDatabaseEngine
 * gets the installed providers through OleDbHelper and returns false when that enumeration throws
 * OleDbException or when no provider name is found.
 */
using System.Data;
using System.Data.OleDb;
using CyroRex.DBF.Helpers;

namespace CyroRex.DBF.Factories
{
    internal abstract class ConnectionStringFactoryBase
    {
        internal enum DbEngineLookupOptions
        {
            None,
            PreferJet,
            PreferAce
        }

        internal static bool TryGetDatabaseEngine(DbEngineLookupOptions options, out string databaseEngine)
        {
            OleDbProviderCollection installedDatabaseEngines;

            try
            {
                installedDatabaseEngines = GetInstalledDatabaseEngines();
            }
            catch (OleDbException)
            {
                databaseEngine = null;
                return false;
            }

            switch (options)
            {
                case DbEngineLookupOptions.PreferAce:
                    databaseEngine = installedDatabaseEngines.GetFirstAceProvider() ??
                                     installedDatabaseEngines.GetFirstJetProvider();
                    break;
                case DbEngineLookupOptions.PreferJet:
                // None and any unlisted option value take the Jet-first order, the same as
                // PreferJet.
                case DbEngineLookupOptions.None:
                default:
                    // If only an ACE provider is installed, the Jet lookup yields null and the ACE
                    // name is used instead.
                    databaseEngine = installedDatabaseEngines.GetFirstJetProvider() ??
                                     installedDatabaseEngines.GetFirstAceProvider();
                    break;
            }

            return !string.IsNullOrEmpty(databaseEngine);
        }

        private static OleDbProviderCollection GetInstalledDatabaseEngines()
        {
            return OleDbHelper.GetInstalledDatabaseEngines();
        }
    }
}
