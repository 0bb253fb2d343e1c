/*
 * Shared base for mappers that read and write objects of type T through one OLE DB table. Each
 * public operation opens its own connection from the stored connection string, checks that the
 * table exists, and then reads, inserts or counts. Subclasses supply the CREATE TABLE text and can
 * change how the table name is formatted for the provider. Reading maps columns to properties
 * marked with DatabaseColumnAttribute, while writing uses DatabaseExportColumnAttribute.
 */
using System;
using System.Collections.Generic;
using CyroRex.DBF.Attributes;
using CyroRex.DBF.Extensions;
using CyroRex.DBF.Helpers;
using CyroRex.DBF.Models;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace CyroRex.DBF.Mappers
{
	public abstract class OleMapperBase<T> where T : class, new()
	{
		protected readonly string connectionString;
		protected readonly string tableName;

		internal OleMapperBase(string connectionString, string tableName)
		{
			if (string.IsNullOrEmpty(connectionString))
			{
				throw new ArgumentNullException(nameof(connectionString));
			}

			if (string.IsNullOrEmpty(tableName))
			{
				throw new ArgumentNullException(nameof(tableName));
			}

			this.connectionString = connectionString;
			this.tableName = tableName;
		}

		internal abstract string GetCreateTableCommand();

		/// <summary>
		/// Format applied to the raw table name before every schema lookup and statement; the
		/// default leaves the name unchanged.
		/// </summary>
		internal virtual string TableNameSelectorCommandFormat => "{0}";

		protected string FormattedTableName => string.Format(this.TableNameSelectorCommandFormat, this.tableName);

		private static void OpenConnection(OleDbConnection connection)
		{
			try
			{
				connection.Open();
			}
			catch (OleDbException aoe)
			{
				// A provider failure on open becomes an InvalidOperationException that names the
				// provider and keeps the original as its inner exception.
				throw new InvalidOperationException("Could not open OLE DB connection with provider '" + connection.Provider + "'.", aoe);
			}
		}

		/// <summary>
		/// Returns all rows as objects from selected file
		/// </summary>
		public IList<T> GetAll()
		{
			using (var connection = new OleDbConnection(this.connectionString))
			{
				var result = new List<T>();

				OpenConnection(connection);

				// A missing table gives an empty list rather than an error.
				if (this.TableExists(connection))
				{
					using (var command = connection.CreateCommand())
					{
						command.CommandText = "SELECT * FROM [" + this.FormattedTableName + "]";
						using (OleDbDataReader reader = command.ExecuteReader())
						{
							// Mapping contexts are built once per read, after the reader exists,
							// so column lookup and type checks run once rather than per row. A
							// required column that is missing or cannot be converted throws here,
							// before any row is read.
							var propertyMappers = typeof(T).GetAllPropertiesByAttribute<DatabaseColumnAttribute>().Where(prop => prop.CanWrite).Select(propertyInfo => new PropertyMappingContext(propertyInfo, reader)).ToList();

							long currentRow = 0;
							while (reader.Read())
							{
								currentRow++;
								var instance = new T();

								// Any mapping error is rethrown with the 1-based number of the
								// failing row, for example 3 for the third row read.
								try
								{
									propertyMappers.ForEach(propertyMapper => propertyMapper.MapProperty(ref instance));
								}
								catch (Exception ex)
								{
									throw new InvalidOperationException($"Error orccured while parsing row no. {currentRow}: {ex.Message}", ex);
								}

								result.Add(instance);
							}
						}
					}
				}

				return result;
			}
		}

		public void Add(T value)
		{
			this.AddRange(new List<T>(1) { value });
		}

		/// <summary>
		/// Performs bulk insert of specified instances into specified table. Missing tables are created on the fly.
		/// </summary>
		/// <remarks>
		/// Table and column names are wrapped in brackets ([]) to allow for spaces.
		/// </remarks>
		public void AddRange(IEnumerable<T> values)
		{
			using (var connection = new OleDbConnection(this.connectionString))
			{
				OpenConnection(connection);
				// The table is created on demand, so the first AddRange on a new file defines its
				// columns from T.
				if (!this.TableExists(connection))
				{
					CreateTable(connection);
				}

				// Each value is inserted with its own command and no transaction, so an exception
				// leaves the rows inserted before it in place.
				foreach (var value in values)
				{
					using (var command = connection.CreateCommand())
					{
						command.CommandText = CommandBuilder.GetInsertValuesCommand(value, this.FormattedTableName);

						try
						{
							command.ExecuteNonQuery();
						}
						catch (Exception ex)
						{
							ex.Data.Add("CommandText", command.CommandText);
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets amount of rows (without headers) in selected file for selected table
		/// </summary>
		public int GetCount()
		{
			using (var connection = new OleDbConnection(this.connectionString))
			{
				OpenConnection(connection);

				// An absent table counts as zero rows.
				return this.TableExists(connection) ? connection.GetRowsCount(this.FormattedTableName) : 0;
			}
		}

		protected bool TableExists(OleDbConnection openedConnection)
		{
			return openedConnection.TableExists(this.FormattedTableName);
		}

		protected void CreateTable(OleDbConnection connection)
		{
			using (var command = connection.CreateCommand())
			{
				command.CommandText = this.GetCreateTableCommand();
				try
				{
					command.ExecuteNonQuery();
				}
				catch (Exception ex)
				{
					ex.Data.Add("CommandText", command.CommandText);
					throw;
				}
			}
		}
	}
}
