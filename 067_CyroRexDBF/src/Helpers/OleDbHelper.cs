/*
 * Finds an installed OLE DB provider for the Jet or ACE engine. Names from the root enumerator are
 * collected into a provider collection that can pick the first Jet or ACE entry. The lookup option
 * decides which family is tried first, and the other family is the fallback. GetDatabaseEngine
 * throws when neither is found, while IsOleDbEngineInstalled only reports the result.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics.CodeAnalysis;
using static CyroRex.DBF.Factories.ConnectionStringFactoryBase;

namespace CyroRex.DBF.Helpers
{
	public sealed class OleDbHelper
	{
		/// <summary>
		/// Resolves installed database engines based on given options. Throws <see cref="InvalidOperationException"/> if database engine could not be resolved.
		/// </summary>
		internal static string GetDatabaseEngine(DbEngineLookupOptions options)
		{
			if (!TryGetDatabaseEngine(options, out var engine))
			{
				throw new InvalidOperationException("No suitable installed OLE DB database provider was found.");
			}

			return engine;
		}

		internal static bool TryGetDatabaseEngine(DbEngineLookupOptions options, [NotNullWhen(true)] out string? databaseEngine)
		{
			OleDbProviderCollection providers;
			try
			{
				providers = GetInstalledDatabaseEngines();
			}
			catch (OleDbException ole)
			{
				// This may fail if connection to driver cannot be opened.
				throw new InvalidOperationException("Could not resolve installed database engines.", ole);
			}

			// PreferAce tries ACE and then Jet. None, PreferJet and any other value try Jet and
			// then ACE. Example: when only an ACE provider is installed, PreferJet still returns
			// the ACE name.
			switch (options)
			{
				case DbEngineLookupOptions.PreferAce:
					databaseEngine = providers.GetFirstAceProvider() ?? providers.GetFirstJetProvider();
					break;
				case DbEngineLookupOptions.None:
				case DbEngineLookupOptions.PreferJet:
				default:
					databaseEngine = providers.GetFirstJetProvider() ?? providers.GetFirstAceProvider();
					break;
			}

			return databaseEngine is not null;
		}

		internal static OleDbProviderCollection GetInstalledDatabaseEngines()
		{
			var rootSources = new List<string>();

			using (OleDbDataReader reader = OleDbEnumerator.GetRootEnumerator())
			{
				while (reader.Read())
				{
					var columnCount = reader.FieldCount;
					for (var i = 0; i < columnCount; i++)
					{
						// Only the SOURCES_NAME column of each enumerator row is read. The break
						// stops the scan there, so each row adds at most one name.
						if (reader.GetName(i) == "SOURCES_NAME")
						{
							string? engineName = reader.GetValue(i).ToString();
							if (engineName is not null)
							{
								rootSources.Add(engineName);
								break;
							}
						}
					}
				}
				reader.Close();
			}

			return new OleDbProviderCollection(rootSources.ToArray());
		}

		/// <summary>
		/// Checks whether a Jet or ACE OLE DB engine is installed
		/// </summary>
		public static bool IsOleDbEngineInstalled()
		{
			return TryGetDatabaseEngine(DbEngineLookupOptions.None, out _);
		}
	}
}
