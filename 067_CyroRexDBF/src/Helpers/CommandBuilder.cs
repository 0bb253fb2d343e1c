/*
 * Produces SQL text for INSERT, CREATE TABLE and DROP TABLE statements from the readable
 * properties of a class that carry DatabaseExportColumnAttribute. The same filtered properties, in
 * the order the reflection helper returns them, give both the column list of CREATE TABLE and the
 * value list of INSERT, which keeps the two aligned by position. The attribute itself formats each
 * value and each column definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CyroRex.DBF.Attributes;
using CyroRex.DBF.Extensions;

namespace CyroRex.DBF.Helpers
{
	internal class CommandBuilder
	{
		public static string GetInsertValuesCommand<T>(T instance, string tableName) where T : class
		{
			IEnumerable<PropertyInfo> properties = typeof(T)
				.GetAllPropertiesByAttribute<DatabaseExportColumnAttribute>()
				.Where(prop => prop.CanRead);
			// Values are listed without column names, so their order must match the column order
			// that GetCreateTableCommand produced for the table.
			IEnumerable<string> values = properties.Select(property =>
			{
				DatabaseExportColumnAttribute propertyAttr = property.GetAttribute<DatabaseExportColumnAttribute>();
				object value = property.GetValue(instance);
				return propertyAttr.ValueToString(value);
			});

			string valuesAsString = string.Join(",", values);

			// Values go in already formatted by the attribute, so any quoting they need comes from
			// ValueToString.
			return $"Insert Into [{tableName}] Values ({valuesAsString})";
		}

		public static string GetCreateTableCommand<T>(string tableName) where T : class
		{
			if (string.IsNullOrEmpty(tableName))
			{
				throw new ArgumentNullException(nameof(tableName));
			}

			List<PropertyInfo> exportableProperties = typeof(T)
				.GetAllPropertiesByAttribute<DatabaseExportColumnAttribute>()
				.Where(prop => prop.CanRead)
				.ToList();


			// This list is already filtered to attributed properties, so it is empty when no
			// readable property carries the export attribute.
			if (exportableProperties.Count == 0)
			{
				throw new InvalidOperationException("Cannot create table for class with no readable properties.");
			}

			var propertyAttributes = exportableProperties
				.Select(propertyInfo => propertyInfo.GetAttribute<DatabaseExportColumnAttribute>())
				.ToList();

			if (propertyAttributes.Count == 0)
			{
				throw new InvalidOperationException("Cannot create table for class that has no properties annotated with export column attributes.");
			}

			IEnumerable<string> columns = propertyAttributes
				.Select(attr => attr.GetColumnCreationCommand());

			string columnsCommand = string.Join(",", columns);

			return $"CREATE TABLE [{tableName}] ({columnsCommand})";
		}

		public static string GetDropTableCommand(string tableName)
		{
			if (string.IsNullOrEmpty(tableName))
			{
				throw new ArgumentNullException(nameof(tableName));
			}

			return "DROP TABLE [" + tableName + "]";
		}
	}
}
