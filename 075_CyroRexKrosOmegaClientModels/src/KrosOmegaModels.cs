/*
 * Maps two SQL Server tables onto LINQ to SQL entity classes, so that a DataContext can read their
 * rows as typed objects. Each class has a TableAttribute naming its table, one private nullable
 * backing field per column, and a public property whose ColumnAttribute names that field as
 * Storage and states the server column type. When a query runs, LINQ to SQL creates an instance
 * through the parameterless constructor and fills the backing fields directly, without calling the
 * setters. No column is marked IsPrimaryKey, so the context treats both classes as read-only
 * results and refuses to insert, update or delete through them. Both classes declare
 * C010_IDSkladKarta as a nullable int, so a query can relate rows of the two tables through it.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;

namespace CyroRex.KrosOmegaClient.Models
{
	/// <summary>
	/// The TableAttribute Name is used as written in the generated SQL, so renaming the class
	/// leaves the queried table unchanged, but editing the Name string changes it.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.T202_PredajneCeny")]
	internal class T202_PredajneCeny
	{
		
		/// <summary>
		/// The backing fields of value types are declared nullable, so a NULL in that column is
		/// read as null. A non-nullable field here would make LINQ to SQL throw when it reads a
		/// NULL.
		/// </summary>
		private System.Nullable<int> _C000_ID;
		
		private System.Nullable<short> _C002_Oznaceny;
		
		private System.Nullable<short> _C003_Zamknuty;
		
		private System.Nullable<int> _C010_IDSkladKarta;
		
		private System.Nullable<int> _C020_PoradoveCislo;
		
		private string _C021_Kod;
		
		private string _C100_Nazov;
		
		private System.Nullable<float> _C101_Marza;
		
		private System.Nullable<short> _C102_Zaokruhlenie;
		
		private System.Nullable<short> _C103_TypVypoctu;
		
		private System.Nullable<double> _C104_PredajnaCena;
		
		private string _C200_Mena;
		
		private System.Nullable<int> _C105_IDPremennaMarza;
		
		private System.Nullable<int> _C106_IDPremennaKurz;
		
		private System.Nullable<float> _C107_Kurz;
		
		private System.Nullable<decimal> _C108_PredajnaCenaSDPH;
		
		private System.Nullable<short> _C004_Defaultna;
		
		private System.Nullable<short> _C143_CenyZadaneSDPH;
		
		/// <summary>
		/// LINQ to SQL needs this public parameterless constructor to create one instance per
		/// result row before it writes the backing fields. Replacing it with only constructors that
		/// take parameters would stop materialization.
		/// </summary>
		public T202_PredajneCeny()
		{
		}
		
		/// <summary>
		/// Storage names the private field, so loading a row writes _C000_ID directly and skips the
		/// setter. The string must match the field name exactly, or the mapping fails when the
		/// model is first used. No Name is given, so the column name is taken from the property
		/// name. Although the column is named as an ID, it lacks IsPrimaryKey, and that is what
		/// makes the entity read-only.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C000_ID", DbType="Int")]
		public System.Nullable<int> C000_ID
		{
			get
			{
				return this._C000_ID;
			}
			// The setter only stores the value. It raises no change notification, and since the
			// entity is not change-tracked, an assignment alters only the object in memory.
			set
			{
				// The lifted nullable comparison treats null as equal to null and null as
				// different from 0, so assigning 0 over null stores 0, while assigning null over
				// null does nothing.
				if ((this._C000_ID != value))
				{
					this._C000_ID = value;
				}
			}
		}
		
		/// <summary>
		/// C002_Oznaceny and C003_Zamknuty are SmallInt values held as short, not bool. The class
		/// puts no range on them, so callers get any short exactly as read.
		/// </summary>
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C010_IDSkladKarta", DbType="Int")]
		public System.Nullable<int> C010_IDSkladKarta
		{
			get
			{
				return this._C010_IDSkladKarta;
			}
			set
			{
				if ((this._C010_IDSkladKarta != value))
				{
					this._C010_IDSkladKarta = value;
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
		/// VarChar(5) bounds the column only on the server. The setter accepts a string of any
		/// length and keeps a longer code in memory unchanged.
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
				if ((this._C021_Kod != value))
				{
					this._C021_Kod = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C100_Nazov", DbType="VarChar(50)")]
		public string C100_Nazov
		{
			get
			{
				return this._C100_Nazov;
			}
			set
			{
				if ((this._C100_Nazov != value))
				{
					this._C100_Nazov = value;
				}
			}
		}
		
		/// <summary>
		/// Real is SQL Server's 4-byte float, matched here by float. Stored values carry only
		/// single precision, e.g. 12.345678901 is kept as about 12.34568.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C101_Marza", DbType="Real")]
		public System.Nullable<float> C101_Marza
		{
			get
			{
				return this._C101_Marza;
			}
			set
			{
				if ((this._C101_Marza != value))
				{
					this._C101_Marza = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C102_Zaokruhlenie", DbType="SmallInt")]
		public System.Nullable<short> C102_Zaokruhlenie
		{
			get
			{
				return this._C102_Zaokruhlenie;
			}
			set
			{
				if ((this._C102_Zaokruhlenie != value))
				{
					this._C102_Zaokruhlenie = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C103_TypVypoctu", DbType="SmallInt")]
		public System.Nullable<short> C103_TypVypoctu
		{
			get
			{
				return this._C103_TypVypoctu;
			}
			set
			{
				if ((this._C103_TypVypoctu != value))
				{
					this._C103_TypVypoctu = value;
				}
			}
		}
		
		/// <summary>
		/// Float without a size is 8-byte in SQL Server and is matched by double, unlike the Real
		/// columns C101_Marza and C107_Kurz, which map to float.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C104_PredajnaCena", DbType="Float")]
		public System.Nullable<double> C104_PredajnaCena
		{
			get
			{
				return this._C104_PredajnaCena;
			}
			set
			{
				if ((this._C104_PredajnaCena != value))
				{
					this._C104_PredajnaCena = value;
				}
			}
		}
		
		/// <summary>
		/// The string != used in the setter compares values ordinally, not references, so assigning
		/// an equal but separate string instance does not reassign the field.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C200_Mena", DbType="VarChar(5)")]
		public string C200_Mena
		{
			get
			{
				return this._C200_Mena;
			}
			set
			{
				if ((this._C200_Mena != value))
				{
					this._C200_Mena = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C105_IDPremennaMarza", DbType="Int")]
		public System.Nullable<int> C105_IDPremennaMarza
		{
			get
			{
				return this._C105_IDPremennaMarza;
			}
			set
			{
				if ((this._C105_IDPremennaMarza != value))
				{
					this._C105_IDPremennaMarza = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C106_IDPremennaKurz", DbType="Int")]
		public System.Nullable<int> C106_IDPremennaKurz
		{
			get
			{
				return this._C106_IDPremennaKurz;
			}
			set
			{
				if ((this._C106_IDPremennaKurz != value))
				{
					this._C106_IDPremennaKurz = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C107_Kurz", DbType="Real")]
		public System.Nullable<float> C107_Kurz
		{
			get
			{
				return this._C107_Kurz;
			}
			set
			{
				if ((this._C107_Kurz != value))
				{
					this._C107_Kurz = value;
				}
			}
		}
		
		/// <summary>
		/// Money maps to decimal. Values read from it carry at most four decimal places, e.g.
		/// 19.9900, and decimal holds them without the binary rounding of the float and double
		/// columns.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C108_PredajnaCenaSDPH", DbType="Money")]
		public System.Nullable<decimal> C108_PredajnaCenaSDPH
		{
			get
			{
				return this._C108_PredajnaCenaSDPH;
			}
			set
			{
				if ((this._C108_PredajnaCenaSDPH != value))
				{
					this._C108_PredajnaCenaSDPH = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C004_Defaultna", DbType="SmallInt")]
		public System.Nullable<short> C004_Defaultna
		{
			get
			{
				return this._C004_Defaultna;
			}
			set
			{
				if ((this._C004_Defaultna != value))
				{
					this._C004_Defaultna = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C143_CenyZadaneSDPH", DbType="SmallInt")]
		public System.Nullable<short> C143_CenyZadaneSDPH
		{
			get
			{
				return this._C143_CenyZadaneSDPH;
			}
			set
			{
				if ((this._C143_CenyZadaneSDPH != value))
				{
					this._C143_CenyZadaneSDPH = value;
				}
			}
		}
	}
	
	/// <summary>
	/// Maps dbo.T204_KartaDodavatel. It repeats the ID, flag and C010_IDSkladKarta columns of
	/// T202_PredajneCeny with the same types, adds partner columns, and likewise has no primary
	/// key, so its rows are read-only too.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.T204_KartaDodavatel")]
	internal class T204_KartaDodavatel
	{
		
		private System.Nullable<int> _C000_ID;
		
		private System.Nullable<short> _C002_Oznaceny;
		
		private System.Nullable<short> _C003_Zamknuty;
		
		private System.Nullable<int> _C005_IDFirma_Partner;
		
		private System.Nullable<int> _C010_IDSkladKarta;
		
		private System.Nullable<int> _C012_IDPartner;
		
		private System.Nullable<int> _C020_PoradoveCislo;
		
		private string _C039_PartnerInterneCislo;
		
		private string _C045_PartnerFirmaStredisko;
		
		private string _C046_PartnerFirmaPrevadzka;
		
		private string _C047_PartnerUlica;
		
		private string _C048_PartnerPSC;
		
		private string _C049_PartnerMesto;
		
		private string _C051_PartnerICO;
		
		private System.Nullable<short> _C052_PartnerICOPoradoveCislo;
		
		private string _C097_Poznamka;
		
		private System.Nullable<decimal> _C100_BeznaCena;
		
		private System.Nullable<short> _C101_DodaciaLehota;
		
		private string _C021_PartnerKod;
		
		private string _C200_Mena;
		
		private string _C030_CisloKarty;
		
		private string _C044_PartnerFirmaMeno;
		
		public T204_KartaDodavatel()
		{
		}
		
		/// <summary>
		/// The same Storage-field pattern as the first class applies: loading writes the field
		/// directly, and the setter's equality check only avoids a redundant store.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C005_IDFirma_Partner", DbType="Int")]
		public System.Nullable<int> C005_IDFirma_Partner
		{
			get
			{
				return this._C005_IDFirma_Partner;
			}
			set
			{
				if ((this._C005_IDFirma_Partner != value))
				{
					this._C005_IDFirma_Partner = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C010_IDSkladKarta", DbType="Int")]
		public System.Nullable<int> C010_IDSkladKarta
		{
			get
			{
				return this._C010_IDSkladKarta;
			}
			set
			{
				if ((this._C010_IDSkladKarta != value))
				{
					this._C010_IDSkladKarta = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C012_IDPartner", DbType="Int")]
		public System.Nullable<int> C012_IDPartner
		{
			get
			{
				return this._C012_IDPartner;
			}
			set
			{
				if ((this._C012_IDPartner != value))
				{
					this._C012_IDPartner = value;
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C039_PartnerInterneCislo", DbType="VarChar(20)")]
		public string C039_PartnerInterneCislo
		{
			get
			{
				return this._C039_PartnerInterneCislo;
			}
			set
			{
				if ((this._C039_PartnerInterneCislo != value))
				{
					this._C039_PartnerInterneCislo = value;
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never is set on the Text columns because SQL Server cannot compare text
		/// values with = in the WHERE clause that LINQ to SQL builds for optimistic concurrency.
		/// Columns without it keep the default check.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C045_PartnerFirmaStredisko", DbType="Text", UpdateCheck=UpdateCheck.Never)]
		public string C045_PartnerFirmaStredisko
		{
			get
			{
				return this._C045_PartnerFirmaStredisko;
			}
			set
			{
				if ((this._C045_PartnerFirmaStredisko != value))
				{
					this._C045_PartnerFirmaStredisko = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C046_PartnerFirmaPrevadzka", DbType="Text", UpdateCheck=UpdateCheck.Never)]
		public string C046_PartnerFirmaPrevadzka
		{
			get
			{
				return this._C046_PartnerFirmaPrevadzka;
			}
			set
			{
				if ((this._C046_PartnerFirmaPrevadzka != value))
				{
					this._C046_PartnerFirmaPrevadzka = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C047_PartnerUlica", DbType="VarChar(40)")]
		public string C047_PartnerUlica
		{
			get
			{
				return this._C047_PartnerUlica;
			}
			set
			{
				if ((this._C047_PartnerUlica != value))
				{
					this._C047_PartnerUlica = value;
				}
			}
		}
		
		/// <summary>
		/// VarChar(6) is the narrowest partner string column. As with the other lengths, only the
		/// server enforces it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C048_PartnerPSC", DbType="VarChar(6)")]
		public string C048_PartnerPSC
		{
			get
			{
				return this._C048_PartnerPSC;
			}
			set
			{
				if ((this._C048_PartnerPSC != value))
				{
					this._C048_PartnerPSC = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C049_PartnerMesto", DbType="VarChar(40)")]
		public string C049_PartnerMesto
		{
			get
			{
				return this._C049_PartnerMesto;
			}
			set
			{
				if ((this._C049_PartnerMesto != value))
				{
					this._C049_PartnerMesto = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C051_PartnerICO", DbType="VarChar(12)")]
		public string C051_PartnerICO
		{
			get
			{
				return this._C051_PartnerICO;
			}
			set
			{
				if ((this._C051_PartnerICO != value))
				{
					this._C051_PartnerICO = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C052_PartnerICOPoradoveCislo", DbType="SmallInt")]
		public System.Nullable<short> C052_PartnerICOPoradoveCislo
		{
			get
			{
				return this._C052_PartnerICOPoradoveCislo;
			}
			set
			{
				if ((this._C052_PartnerICOPoradoveCislo != value))
				{
					this._C052_PartnerICOPoradoveCislo = value;
				}
			}
		}
		
		/// <summary>
		/// This Text column has UpdateCheck.Never for the same reason as
		/// C045_PartnerFirmaStredisko, and Text maps to a string with no declared length.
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
		/// Money maps to decimal here, as C108_PredajnaCenaSDPH does in the first class, so amounts
		/// from both tables can be compared or added as decimal without converting from floating
		/// point.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C100_BeznaCena", DbType="Money")]
		public System.Nullable<decimal> C100_BeznaCena
		{
			get
			{
				return this._C100_BeznaCena;
			}
			set
			{
				if ((this._C100_BeznaCena != value))
				{
					this._C100_BeznaCena = value;
				}
			}
		}
		
		/// <summary>
		/// SmallInt maps to short, so the column holds -32768 through 32767. Assigning a larger int
		/// needs a cast, and the narrowing is checked only in a checked context.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C101_DodaciaLehota", DbType="SmallInt")]
		public System.Nullable<short> C101_DodaciaLehota
		{
			get
			{
				return this._C101_DodaciaLehota;
			}
			set
			{
				if ((this._C101_DodaciaLehota != value))
				{
					this._C101_DodaciaLehota = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C021_PartnerKod", DbType="VarChar(5)")]
		public string C021_PartnerKod
		{
			get
			{
				return this._C021_PartnerKod;
			}
			set
			{
				if ((this._C021_PartnerKod != value))
				{
					this._C021_PartnerKod = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C200_Mena", DbType="VarChar(5)")]
		public string C200_Mena
		{
			get
			{
				return this._C200_Mena;
			}
			set
			{
				if ((this._C200_Mena != value))
				{
					this._C200_Mena = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C030_CisloKarty", DbType="VarChar(20)")]
		public string C030_CisloKarty
		{
			get
			{
				return this._C030_CisloKarty;
			}
			set
			{
				if ((this._C030_CisloKarty != value))
				{
					this._C030_CisloKarty = value;
				}
			}
		}
		
		/// <summary>
		/// Because no Name is set, the database column is found by this property name. Renaming
		/// C044_PartnerFirmaMeno, or any mapped property, changes the column the query asks for,
		/// while the order of properties in the class does not matter.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C044_PartnerFirmaMeno", DbType="VarChar(75)")]
		public string C044_PartnerFirmaMeno
		{
			get
			{
				return this._C044_PartnerFirmaMeno;
			}
			set
			{
				if ((this._C044_PartnerFirmaMeno != value))
				{
					this._C044_PartnerFirmaMeno = value;
				}
			}
		}
	}
}
