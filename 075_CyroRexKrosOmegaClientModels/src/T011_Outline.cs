/*
 * Maps rows of the database table dbo.T011_Outline onto an internal LINQ to SQL entity. Each
 * column pairs a private nullable backing field with a public property whose ColumnAttribute names
 * that field as Storage. When rows are loaded, the mapping layer writes the fields directly, and
 * the setters run only when other code assigns values. No column is marked as primary key and no
 * change notification is raised, so a DataContext can query these rows but cannot submit inserts,
 * updates or deletes for them.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;


namespace CyroRex.KrosOmegaClient.Models
{
	/// <summary>
	/// Including the dbo schema in the name makes the mapping target that schema explicitly rather
	/// than relying on the connection's default.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.T011_Outline")]
	internal class T011_Outline
	{
		/// <summary>
		/// Every value-type field is Nullable, so a NULL in any column, C000_ID included, loads as
		/// null instead of failing materialization.
		/// </summary>
		private System.Nullable<int> _C000_ID;
		
		private System.Nullable<short> _C002_Oznaceny;
		
		private System.Nullable<short> _C003_Zamknuty;
		
		private System.Nullable<int> _C010_IDRodic;
		
		private System.Nullable<int> _C020_PoradoveCislo;
		
		/// <summary>
		/// String fields start as null and stay null until loaded or assigned.
		/// </summary>
		private string _C021_Kod;
		
		private string _C097_MemoA;
		
		private System.Nullable<short> _C100_Uroven;
		
		private string _C101_Nazov;
		
		private System.Nullable<short> _C102_TypOutline;
		
		private System.Nullable<short> _C103_Systemova;
		
		private System.Nullable<int> _C013_IDCiselnyRad;
		
		private string _C022_KodEvidencia;
		
		private string _C023_KodCiselnaRada;
		
		private string _C030_CisloInterne;
		
		private System.Nullable<short> _C090_Neaktivny;
		
		private System.Nullable<int> _C091_OkruhCRM;
		
		private System.Nullable<short> _C092_NadradCRM;
		
		private System.Nullable<int> _C093_IDNadradCRM;

		/// <summary>
		/// LINQ to SQL needs this parameterless constructor to create an instance before filling
		/// its Storage fields.
		/// </summary>
		public T011_Outline()
		{
		}
		
		/// <summary>
		/// With no Name in the attribute, the property name is taken as the column name, so
		/// renaming a property breaks its mapping.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C000_ID", DbType="Int")]
		public System.Nullable<int> C000_ID
		{
			get
			{
				return this._C000_ID;
			}
			set
			{
				// The lifted Nullable comparison treats null versus null as equal and null versus
				// 5 as different, so reassigning the current value skips the write; since no
				// change events are raised either way, the result is the same as a plain
				// assignment.
				if ((this._C000_ID != value))
				{
					this._C000_ID = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C002_Oznaceny", DbType="SmallInt")]
		public System.Nullable<short> C002_Oznaceny
		{
			get
			{
				return this._C002_Oznaceny;
			}
			set
			{
				if ((this._C002_Oznaceny != value))
				{
					this._C002_Oznaceny = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C003_Zamknuty", DbType="SmallInt")]
		public System.Nullable<short> C003_Zamknuty
		{
			get
			{
				return this._C003_Zamknuty;
			}
			set
			{
				if ((this._C003_Zamknuty != value))
				{
					this._C003_Zamknuty = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C010_IDRodic", DbType="Int")]
		public System.Nullable<int> C010_IDRodic
		{
			get
			{
				return this._C010_IDRodic;
			}
			set
			{
				if ((this._C010_IDRodic != value))
				{
					this._C010_IDRodic = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C020_PoradoveCislo", DbType="Int")]
		public System.Nullable<int> C020_PoradoveCislo
		{
			get
			{
				return this._C020_PoradoveCislo;
			}
			set
			{
				if ((this._C020_PoradoveCislo != value))
				{
					this._C020_PoradoveCislo = value;
				}
			}
		}
		
		/// <summary>
		/// VarChar(5) bounds the column in the database only; the setter accepts a string of any
		/// length.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C021_Kod", DbType="VarChar(5)")]
		public string C021_Kod
		{
			get
			{
				return this._C021_Kod;
			}
			set
			{
				// For strings, != compares contents, so an equal string from another source leaves
				// the stored reference in place.
				if ((this._C021_Kod != value))
				{
					this._C021_Kod = value;
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never keeps this Text column out of optimistic concurrency comparisons,
		/// since SQL Server cannot compare Text values with the equality operator.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C097_MemoA", DbType="Text", UpdateCheck=UpdateCheck.Never)]
		public string C097_MemoA
		{
			get
			{
				return this._C097_MemoA;
			}
			set
			{
				if ((this._C097_MemoA != value))
				{
					this._C097_MemoA = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C100_Uroven", DbType="SmallInt")]
		public System.Nullable<short> C100_Uroven
		{
			get
			{
				return this._C100_Uroven;
			}
			set
			{
				if ((this._C100_Uroven != value))
				{
					this._C100_Uroven = value;
				}
			}
		}
		
		/// <summary>
		/// C101_Nazov allows up to 50 characters in the database column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C101_Nazov", DbType="VarChar(50)")]
		public string C101_Nazov
		{
			get
			{
				return this._C101_Nazov;
			}
			set
			{
				if ((this._C101_Nazov != value))
				{
					this._C101_Nazov = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C102_TypOutline", DbType="SmallInt")]
		public System.Nullable<short> C102_TypOutline
		{
			get
			{
				return this._C102_TypOutline;
			}
			set
			{
				if ((this._C102_TypOutline != value))
				{
					this._C102_TypOutline = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C103_Systemova", DbType="SmallInt")]
		public System.Nullable<short> C103_Systemova
		{
			get
			{
				return this._C103_Systemova;
			}
			set
			{
				if ((this._C103_Systemova != value))
				{
					this._C103_Systemova = value;
				}
			}
		}
		
		/// <summary>
		/// Properties appear in a different order than their numeric prefixes; this has no effect,
		/// because columns are matched by name and not by position.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C013_IDCiselnyRad", DbType="Int")]
		public System.Nullable<int> C013_IDCiselnyRad
		{
			get
			{
				return this._C013_IDCiselnyRad;
			}
			set
			{
				if ((this._C013_IDCiselnyRad != value))
				{
					this._C013_IDCiselnyRad = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C022_KodEvidencia", DbType="VarChar(5)")]
		public string C022_KodEvidencia
		{
			get
			{
				return this._C022_KodEvidencia;
			}
			set
			{
				if ((this._C022_KodEvidencia != value))
				{
					this._C022_KodEvidencia = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C023_KodCiselnaRada", DbType="VarChar(5)")]
		public string C023_KodCiselnaRada
		{
			get
			{
				return this._C023_KodCiselnaRada;
			}
			set
			{
				if ((this._C023_KodCiselnaRada != value))
				{
					this._C023_KodCiselnaRada = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C030_CisloInterne", DbType="VarChar(20)")]
		public string C030_CisloInterne
		{
			get
			{
				return this._C030_CisloInterne;
			}
			set
			{
				if ((this._C030_CisloInterne != value))
				{
					this._C030_CisloInterne = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C090_Neaktivny", DbType="SmallInt")]
		public System.Nullable<short> C090_Neaktivny
		{
			get
			{
				return this._C090_Neaktivny;
			}
			set
			{
				if ((this._C090_Neaktivny != value))
				{
					this._C090_Neaktivny = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C091_OkruhCRM", DbType="Int")]
		public System.Nullable<int> C091_OkruhCRM
		{
			get
			{
				return this._C091_OkruhCRM;
			}
			set
			{
				if ((this._C091_OkruhCRM != value))
				{
					this._C091_OkruhCRM = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C092_NadradCRM", DbType="SmallInt")]
		public System.Nullable<short> C092_NadradCRM
		{
			get
			{
				return this._C092_NadradCRM;
			}
			set
			{
				if ((this._C092_NadradCRM != value))
				{
					this._C092_NadradCRM = value;
				}
			}
		}
		
		/// <summary>
		/// A new column needs both a backing field and a property carrying a ColumnAttribute,
		/// because attribute mapping ignores members without one.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C093_IDNadradCRM", DbType="Int")]
		public System.Nullable<int> C093_IDNadradCRM
		{
			get
			{
				return this._C093_IDNadradCRM;
			}
			set
			{
				if ((this._C093_IDNadradCRM != value))
				{
					this._C093_IDNadradCRM = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
