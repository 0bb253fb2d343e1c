/*
 * Binds one writable property that carries DatabaseColumnAttribute to a column of an open data
 * reader. The constructor resolves the column ordinal once and decides whether the value needs
 * conversion or the property should be skipped. It throws for required columns that are missing or
 * cannot be converted. MapProperty then reads the current row's value and assigns it, so the
 * reader must be positioned on a row when it runs.
 */
using System;
using System.Data.OleDb;
using System.Reflection;
using CyroRex.DBF.Attributes;
using CyroRex.DBF.Extensions;
using CyroRex.DBF.Helpers;

namespace CyroRex.DBF.Models
{
	internal class PropertyMappingContext
	{
		private readonly int columnOrdinal;
		private readonly string columnName;
		private readonly bool isRequired;
		private readonly bool skipMapping;
		private readonly Type desiredType;
		private readonly bool performConversion;
		private readonly OleDbDataReader reader;
		private readonly PropertyInfo property;

		public PropertyMappingContext(
			PropertyInfo propertyInfo,
			OleDbDataReader reader)
		{
			this.reader = reader ?? throw new ArgumentNullException(nameof(reader));
			this.property = propertyInfo ?? throw new ArgumentNullException(nameof(propertyInfo));

			var metadataAttr = propertyInfo.GetAttribute<DatabaseColumnAttribute>();

			this.columnName = metadataAttr.ColumnName;
			this.isRequired = metadataAttr.IsRequired;
			if (reader.ColumnExists(this.columnName))
			{
				this.columnOrdinal = reader.GetOrdinal(this.columnName);

				// Find casting mode
				this.desiredType = propertyInfo.PropertyType;
				var actualType = reader.GetFieldType(this.columnOrdinal);

				// Conversion is planned whenever the column's reported type differs from the
				// property type, including an int? property against an Int32 column.
				this.performConversion = actualType != this.desiredType;
				if (this.performConversion)
				{
					if (!ConversionHelper.CanChangeType(actualType, this.desiredType))
					{
						if (this.isRequired)
						{
							throw new InvalidOperationException($"Invalid column type mapping. Desired type '{this.desiredType}' is not convertible to actual type: '{actualType}'.");
						}
						else
						{
							// Can't convert but column is not required, we simply skip the mapping
							this.skipMapping = true;
							return;
						}
					}
				}
			}
			else
			{
				if (this.isRequired)
				{
					throw new NotSupportedException("Column with name '" + metadataAttr.ColumnName + "' marked as required was not found.");
				}
				else
				{
					// Column is not required therefore we can skip this mapping
					this.skipMapping = true;
				}
			}
		}

		public void MapProperty<T>(ref T instance)
		{
			// desiredType stays null only when the column was missing, so both conditions lead to
			// the same skip.
			if (this.skipMapping || this.desiredType == null)
			{
				return;
			}

			object value = this.reader.GetValue(this.columnOrdinal);
			// DBNull becomes '\0' for a char property and null where IsNullable accepts the type;
			// any other type throws.
			if (value is DBNull)
			{
				// Handle null values
				if (this.desiredType == typeof(char))
				{
					value = '\0'; // null char
				}
				else if (this.desiredType.IsNullable())
				{
					value = null;
				}
				else
				{
					throw new InvalidOperationException($"Found null value in non-nullable property. Column name: '{this.columnName}', type: '{this.desiredType}'");
				}
			}
			else if (this.performConversion)
			{
				// Conversion targets the underlying type of a Nullable property and is skipped
				// when the runtime value already has it. Example: a Double 3.0 for an int?
				// property becomes Int32 3, which SetValue accepts for int?.
				var desiredType = Nullable.GetUnderlyingType(this.desiredType) ?? this.desiredType;
				var actualType = value.GetType();
				if (actualType != desiredType)
				{
					try
					{
						value = Convert.ChangeType(value, desiredType);
					}
					catch (ArgumentException aex)
					{
						aex.Data.Add("ColumnName", this.columnName);
						aex.Data.Add("ActualType", actualType.ToString());
						aex.Data.Add("DesiredType", desiredType.ToString());
						aex.Data.Add("Value", value.ToString());
						throw;
					}
				}
			}

			this.property.SetValue(instance, value);
		}
	}
}
