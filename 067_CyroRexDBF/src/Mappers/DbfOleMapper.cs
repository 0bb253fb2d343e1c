/*
 * Mapper for a single dBASE file, built from a directory and a file name. The connection points at
 * the directory, and the table name is the file name without its extension. After the base class's
 * null checks, the constructor limits that name to at most eight ASCII letters or digits. Besides
 * the inherited read, insert and count operations it can drop the table, and it builds CREATE
 * TABLE from T's export-attributed properties.
 */
using System;
using CyroRex.DBF.Extensions;
using CyroRex.DBF.Factories;
using CyroRex.DBF.Helpers;
using System.Data.OleDb;
using System.IO;

namespace CyroRex.DBF.Mappers
{
	public class DbfOleMapper<T> : OleMapperBase<T> where T : class, new()
	{
		private DbfOleMapper(string connectionString, string tableName) : base(connectionString, tableName)
		{
			// Example: 'CUSTOMER.DBF' gives the table name CUSTOMER, 8 characters, which passes,
			// while 'CUSTOMERS' is too long and 'MY-DATA' has a non-alphanumeric character, so
			// both throw.
			if (tableName.Length > 8)
			{
				throw new ArgumentException("Table name must not be longer than 8 characters. Table name: '" + tableName + "'", nameof(tableName));
			}

			if (!tableName.IsAlphaNumeric())
			{
				throw new ArgumentException("Only alphanumeric characters are allowed in table name. Table name: '" + tableName + "'", nameof(tableName));
			}
		}

		public void Drop()
		{
			using (var connection = new OleDbConnection(this.connectionString))
			{
				connection.Open();
				// Drop does nothing when the table is absent.
				if (this.TableExists(connection))
				{
					using (var command = connection.CreateCommand())
					{
						command.CommandText = CommandBuilder.GetDropTableCommand(this.FormattedTableName);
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

		public static DbfOleMapper<T> FromFile(string absoluteFilePath)
		{
			if (string.IsNullOrEmpty(absoluteFilePath))
			{
				throw new ArgumentNullException(nameof(absoluteFilePath));
			}

			// A root path gives a null directory, which the overload below rejects with
			// ArgumentNullException.
			var directoryPath = Path.GetDirectoryName(absoluteFilePath);
			var fileName = Path.GetFileName(absoluteFilePath);

			return DbfOleMapper<T>.FromFile(directoryPath, fileName);
		}

		public static DbfOleMapper<T> FromFile(string absoulteDirectoryPath, string fileName)
		{
			if (string.IsNullOrEmpty(absoulteDirectoryPath))
			{
				throw new ArgumentNullException(nameof(absoulteDirectoryPath));
			}
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentNullException(nameof(fileName));
			}

			var connString = DbfConnectionStringFactory.GetConnectionString(absoulteDirectoryPath);
			var tableName = Path.GetFileNameWithoutExtension(fileName);

			return new DbfOleMapper<T>(connString, tableName);
		}

		internal override string GetCreateTableCommand()
		{
			return CommandBuilder.GetCreateTableCommand<T>(this.FormattedTableName);
		}
	}
}
