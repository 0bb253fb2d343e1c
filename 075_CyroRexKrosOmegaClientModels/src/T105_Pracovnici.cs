/*
 * Maps rows of the database table dbo.T105_Pracovnici onto an internal LINQ to SQL entity with
 * eighteen columns, each a private nullable or string backing field behind a public property. The
 * ColumnAttribute on each property names its field as Storage, so loaded rows are written straight
 * into the fields, while the setters serve only code that assigns values afterwards. With no
 * primary key marked and no change events, instances can be read through a DataContext, but
 * changes to them cannot be submitted.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;


namespace CyroRex.KrosOmegaClient.Models
{
	/// <summary>
	/// The class declares only column mappings and no associations, so it links to no other entity
	/// through LINQ to SQL relationships.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.T105_Pracovnici")]
	internal class T105_Pracovnici
	{
		/// <summary>
		/// Value-type columns use Nullable, so a NULL in C000_ID or any other numeric column loads
		/// as null.
		/// </summary>
		private System.Nullable<int> _C000_ID;
		
		private System.Nullable<short> _C002_Oznaceny;
		
		private System.Nullable<short> _C003_Zamknuty;
		
		private System.Nullable<int> _C020_PoradoveCislo;
		
		/// <summary>
		/// Strings are null until loaded or set; their lengths are bounded only by the VarChar
		/// sizes in the attributes.
		/// </summary>
		private string _C021_Kod;
		
		private string _C097_Poznamka;
		
		private string _C100_Meno;
		
		private string _C101_Priezvisko;
		
		private string _C102_Ulica;
		
		private string _C103_Mesto;
		
		private string _C104_PSC;
		
		private string _C105_Pracovisko;
		
		private string _C106_Funkcia;
		
		private System.Nullable<int> _C013_IDCiselnyRad;
		
		private string _C022_KodEvidencia;
		
		private string _C023_KodCiselnaRada;
		
		private string _C030_CisloInterne;
		
		private System.Nullable<short> _C090_Neaktivny;

		/// <summary>
		/// Kept parameterless because LINQ to SQL constructs instances this way before populating
		/// the Storage fields.
		/// </summary>
		public T105_Pracovnici()
		{
		}
		
		/// <summary>
		/// No Name is given, so the column must be called exactly C000_ID; the same holds for every
		/// property here.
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
				// Under the lifted comparison, two nulls count as equal and null and 0 as
				// different; an unchanged value skips the write, which otherwise behaves like a
				// direct assignment.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C021_Kod", DbType="VarChar(5)")]
		public string C021_Kod
		{
			get
			{
				return this._C021_Kod;
			}
			set
			{
				if ((this._C021_Kod != value))
				{
					this._C021_Kod = value;
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never excludes this Text column from concurrency checks, as SQL Server
		/// cannot test Text values for equality.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C097_Poznamka", DbType="Text", UpdateCheck=UpdateCheck.Never)]
		public string C097_Poznamka
		{
			get
			{
				return this._C097_Poznamka;
			}
			set
			{
				if ((this._C097_Poznamka != value))
				{
					this._C097_Poznamka = value;
				}
			}
		}
		
		/// <summary>
		/// VarChar(30) is enforced by the database alone: a 31-character string is accepted here
		/// and only exceeds the column width when stored.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C100_Meno", DbType="VarChar(30)")]
		public string C100_Meno
		{
			get
			{
				return this._C100_Meno;
			}
			set
			{
				if ((this._C100_Meno != value))
				{
					this._C100_Meno = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C101_Priezvisko", DbType="VarChar(30)")]
		public string C101_Priezvisko
		{
			get
			{
				return this._C101_Priezvisko;
			}
			set
			{
				if ((this._C101_Priezvisko != value))
				{
					this._C101_Priezvisko = value;
				}
			}
		}
		
		/// <summary>
		/// C102_Ulica allows 100 characters, the widest of the string columns here apart from the
		/// Text column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C102_Ulica", DbType="VarChar(100)")]
		public string C102_Ulica
		{
			get
			{
				return this._C102_Ulica;
			}
			set
			{
				if ((this._C102_Ulica != value))
				{
					this._C102_Ulica = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C103_Mesto", DbType="VarChar(30)")]
		public string C103_Mesto
		{
			get
			{
				return this._C103_Mesto;
			}
			set
			{
				if ((this._C103_Mesto != value))
				{
					this._C103_Mesto = value;
				}
			}
		}
		
		/// <summary>
		/// C104_PSC holds at most seven characters in the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C104_PSC", DbType="VarChar(7)")]
		public string C104_PSC
		{
			get
			{
				return this._C104_PSC;
			}
			set
			{
				if ((this._C104_PSC != value))
				{
					this._C104_PSC = value;
				}
			}
		}
		
		/// <summary>
		/// C105_Pracovisko allows 50 characters, wider than the 30-character columns around it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C105_Pracovisko", DbType="VarChar(50)")]
		public string C105_Pracovisko
		{
			get
			{
				return this._C105_Pracovisko;
			}
			set
			{
				if ((this._C105_Pracovisko != value))
				{
					this._C105_Pracovisko = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C106_Funkcia", DbType="VarChar(30)")]
		public string C106_Funkcia
		{
			get
			{
				return this._C106_Funkcia;
			}
			set
			{
				if ((this._C106_Funkcia != value))
				{
					this._C106_Funkcia = value;
				}
			}
		}
		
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
		
		/// <summary>
		/// C090_Neaktivny is the last mapped column; adding another needs a backing field and an
		/// attributed property, since unattributed members are not mapped.
		/// </summary>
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
	}
}
#pragma warning restore 1591
