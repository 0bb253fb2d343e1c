/*
 * Maps one row of the dbo.T038_MerneJednotky_Odvodene table onto an object for LINQ to SQL. Each
 * private nullable field backs a mapped column, and LINQ to SQL fills those fields directly when
 * it reads rows. Every public setter compares the incoming value with the stored one and assigns
 * only when they differ, so a null and a zero count as different. The setters run no other logic,
 * and no column is validated here.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace CyroRex.KrosOmegaClient.Models
{
	/// <summary>
	/// No column here sets IsPrimaryKey, so LINQ to SQL can read rows through this class but cannot
	/// insert, update or delete them with SubmitChanges.
	/// </summary>
	[Table(Name = "dbo.T038_MerneJednotky_Odvodene")]
	internal class T038_MerneJednotky_Odvodene
	{
		/// <summary>
		/// These fields are the Storage targets named in the Column attributes, so rows loaded from
		/// the database bypass the property setters. Every field starts as null.
		/// </summary>
		private int? _C000_ID;
		private short? _C002_Oznaceny;
		private short? _C003_Zamknuty;
		private int? _C010_IDNadrad;
		private short? _C011_Zdroj;
		private string _C100_Nazov;
		private double? _C101_Pocet;
		private short? _C012_Predvolena;
		private short? _C013_StavTlac;
		private string _C020_KodEDI;

		/// <summary>
		/// LINQ to SQL needs this parameterless constructor to create instances when it reads rows.
		/// It leaves every column null.
		/// </summary>
		public T038_MerneJednotky_Odvodene()
		{
		}

		[Column(Storage = "_C000_ID", DbType = "Int")]
		public int? C000_ID
		{
			get
			{
				return this._C000_ID;
			}
			set
			{
				int? nullable = this._C000_ID;
				int? nullable1 = value;
				// Assigns when the values differ or only one side is null. For null then 0, both
				// defaults are 0 but HasValue differs, so it assigns. For 5 then 5 it skips.
				if ((nullable.GetValueOrDefault() != nullable1.GetValueOrDefault() ? true : nullable.HasValue != nullable1.HasValue))
				{
					this._C000_ID = value;
				}
			}
		}

		[Column(Storage = "_C002_Oznaceny", DbType = "SmallInt")]
		public short? C002_Oznaceny
		{
			get
			{
				return this._C002_Oznaceny;
			}
			set
			{
				// Both short? values are widened to int? before comparing, and null stays null.
				// The test is the same as for the int columns.
				int? nullable;
				int? nullable1;
				short? nullable2 = this._C002_Oznaceny;
				if (!nullable2.HasValue)
				{
					nullable1 = null;
					nullable = nullable1;
				}
				else
				{
					nullable = new int?((int)nullable2.GetValueOrDefault());
				}
				int? nullable3 = nullable;
				nullable2 = value;
				if (!nullable2.HasValue)
				{
					nullable1 = null;
				}
				else
				{
					nullable1 = new int?((int)nullable2.GetValueOrDefault());
				}
				int? nullable4 = nullable1;
				// Works like the int comparison: null then 0 assigns, and 3 then 3 is skipped.
				if ((nullable3.GetValueOrDefault() != nullable4.GetValueOrDefault() ? true : nullable3.HasValue != nullable4.HasValue))
				{
					this._C002_Oznaceny = value;
				}
			}
		}

		[Column(Storage = "_C003_Zamknuty", DbType = "SmallInt")]
		public short? C003_Zamknuty
		{
			get
			{
				return this._C003_Zamknuty;
			}
			set
			{
				int? nullable;
				int? nullable1;
				short? nullable2 = this._C003_Zamknuty;
				if (!nullable2.HasValue)
				{
					nullable1 = null;
					nullable = nullable1;
				}
				else
				{
					nullable = new int?((int)nullable2.GetValueOrDefault());
				}
				int? nullable3 = nullable;
				nullable2 = value;
				if (!nullable2.HasValue)
				{
					nullable1 = null;
				}
				else
				{
					nullable1 = new int?((int)nullable2.GetValueOrDefault());
				}
				int? nullable4 = nullable1;
				// Same widened comparison as the other SmallInt columns.
				if ((nullable3.GetValueOrDefault() != nullable4.GetValueOrDefault() ? true : nullable3.HasValue != nullable4.HasValue))
				{
					this._C003_Zamknuty = value;
				}
			}
		}

		[Column(Storage = "_C010_IDNadrad", DbType = "Int")]
		public int? C010_IDNadrad
		{
			get
			{
				return this._C010_IDNadrad;
			}
			set
			{
				int? nullable = this._C010_IDNadrad;
				int? nullable1 = value;
				if ((nullable.GetValueOrDefault() != nullable1.GetValueOrDefault() ? true : nullable.HasValue != nullable1.HasValue))
				{
					this._C010_IDNadrad = value;
				}
			}
		}

		[Column(Storage = "_C011_Zdroj", DbType = "SmallInt")]
		public short? C011_Zdroj
		{
			get
			{
				return this._C011_Zdroj;
			}
			set
			{
				int? nullable;
				int? nullable1;
				short? nullable2 = this._C011_Zdroj;
				if (!nullable2.HasValue)
				{
					nullable1 = null;
					nullable = nullable1;
				}
				else
				{
					nullable = new int?((int)nullable2.GetValueOrDefault());
				}
				int? nullable3 = nullable;
				nullable2 = value;
				if (!nullable2.HasValue)
				{
					nullable1 = null;
				}
				else
				{
					nullable1 = new int?((int)nullable2.GetValueOrDefault());
				}
				int? nullable4 = nullable1;
				// A change between null and any value always assigns, even when that value is 0.
				if ((nullable3.GetValueOrDefault() != nullable4.GetValueOrDefault() ? true : nullable3.HasValue != nullable4.HasValue))
				{
					this._C011_Zdroj = value;
				}
			}
		}

		/// <summary>
		/// The column is VarChar(5), but the setter does not check length. A longer string is only
		/// rejected or cut when the database is written, not here.
		/// </summary>
		[Column(Storage = "_C100_Nazov", DbType = "VarChar(5)")]
		public string C100_Nazov
		{
			get
			{
				return this._C100_Nazov;
			}
			set
			{
				// String != compares ordinally and handles null, so an assignment from null to an
				// empty string still counts as a change.
				if (this._C100_Nazov != value)
				{
					this._C100_Nazov = value;
				}
			}
		}

		[Column(Storage = "_C101_Pocet", DbType = "Float")]
		public double? C101_Pocet
		{
			get
			{
				return this._C101_Pocet;
			}
			set
			{
				double? nullable = this._C101_Pocet;
				double? nullable1 = value;
				// Because NaN != NaN is true, assigning NaN always stores it, even when NaN is
				// already held.
				if ((nullable.GetValueOrDefault() != nullable1.GetValueOrDefault() ? true : nullable.HasValue != nullable1.HasValue))
				{
					this._C101_Pocet = value;
				}
			}
		}

		[Column(Storage = "_C012_Predvolena", DbType = "SmallInt")]
		public short? C012_Predvolena
		{
			get
			{
				return this._C012_Predvolena;
			}
			set
			{
				int? nullable;
				int? nullable1;
				short? nullable2 = this._C012_Predvolena;
				if (!nullable2.HasValue)
				{
					nullable1 = null;
					nullable = nullable1;
				}
				else
				{
					nullable = new int?((int)nullable2.GetValueOrDefault());
				}
				int? nullable3 = nullable;
				nullable2 = value;
				if (!nullable2.HasValue)
				{
					nullable1 = null;
				}
				else
				{
					nullable1 = new int?((int)nullable2.GetValueOrDefault());
				}
				int? nullable4 = nullable1;
				// Same null-aware comparison after widening to int.
				if ((nullable3.GetValueOrDefault() != nullable4.GetValueOrDefault() ? true : nullable3.HasValue != nullable4.HasValue))
				{
					this._C012_Predvolena = value;
				}
			}
		}

		[Column(Storage = "_C013_StavTlac", DbType = "SmallInt")]
		public short? C013_StavTlac
		{
			get
			{
				return this._C013_StavTlac;
			}
			set
			{
				int? nullable;
				int? nullable1;
				short? nullable2 = this._C013_StavTlac;
				if (!nullable2.HasValue)
				{
					nullable1 = null;
					nullable = nullable1;
				}
				else
				{
					nullable = new int?((int)nullable2.GetValueOrDefault());
				}
				int? nullable3 = nullable;
				nullable2 = value;
				if (!nullable2.HasValue)
				{
					nullable1 = null;
				}
				else
				{
					nullable1 = new int?((int)nullable2.GetValueOrDefault());
				}
				int? nullable4 = nullable1;
				// Same null-aware comparison after widening to int.
				if ((nullable3.GetValueOrDefault() != nullable4.GetValueOrDefault() ? true : nullable3.HasValue != nullable4.HasValue))
				{
					this._C013_StavTlac = value;
				}
			}
		}

		/// <summary>
		/// Like C100_Nazov, the VarChar(3) limit is not enforced in this setter.
		/// </summary>
		[Column(Storage = "_C020_KodEDI", DbType = "VarChar(3)")]
		public string C020_KodEDI
		{
			get
			{
				return this._C020_KodEDI;
			}
			set
			{
				if (this._C020_KodEDI != value)
				{
					this._C020_KodEDI = value;
				}
			}
		}
	}
}
