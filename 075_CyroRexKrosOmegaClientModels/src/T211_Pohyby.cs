/*
 * Maps each row of the SQL Server table dbo.T211_Pohyby to one object for LINQ to SQL
 * (System.Data.Linq), with one nullable property per column. A DataContext query creates instances
 * through the parameterless constructor and fills them by writing straight into the private fields
 * named in each ColumnAttribute's Storage. The public setters run only when application code
 * assigns a value. They hold no logic beyond skipping a write of an equal value and raise no
 * change events. The fields are the only state, and no call order is required: any property can be
 * read or set at any time, and every one starts as null.
 */
namespace CyroRex.KrosOmegaClient.Models
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;

	/// <summary>
	/// The attribute binds the class to the table in the dbo schema, and LINQ to SQL builds its
	/// SELECT column list from the ColumnAttribute members below. No column carries IsPrimaryKey,
	/// so the mapping has no row identity. A DataContext therefore keeps no single cached object
	/// per row, and two queries that return the same row give two separate objects. Being internal,
	/// the type can only be queried or built from inside its own assembly.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.T211_Pohyby")]
	internal class T211_Pohyby
	{
		/// <summary>
		/// Each backing field is named in the Storage setting of its column, so LINQ to SQL writes
		/// database values here directly when it materializes a row and reads them here when it
		/// builds commands. A column that holds NULL leaves the field null rather than setting it
		/// to a default such as 0.
		/// </summary>
		private System.Nullable<int> _C000_ID;

		private System.Nullable<short> _C002_Oznaceny;

		private System.Nullable<short> _C003_Zamknuty;

		private System.Nullable<int> _C010_IDPVP;

		private System.Nullable<int> _C011_IDSkladKarta;

		private System.Nullable<int> _C012_IDObjPolozka;

		private System.Nullable<int> _C020_PoradoveCislo;

		/// <summary>
		/// String fields stay null for a NULL column; an empty string is a separate, non-null value
		/// that the database stores as such.
		/// </summary>
		private string _C022_KodPredkontacie;

		private System.Nullable<short> _C060_Den;

		private System.Nullable<short> _C061_Mes;

		private System.Nullable<short> _C062_Rok;

		private System.Nullable<short> _C063_ZarucnaDobaDen;

		private System.Nullable<short> _C064_ZarucnaDobaMes;

		private System.Nullable<short> _C065_ZarucnaDobaRok;

		/// <summary>
		/// Nullable&lt;double&gt; fields back the columns declared as Float, which is SQL Server's
		/// 64-bit floating point type, so values round-trip without loss of precision.
		/// </summary>
		private System.Nullable<double> _C100_Mnozstvo;

		private System.Nullable<double> _C101_JednotkovaCena;

		private System.Nullable<short> _C102_TypPohybu;

		private System.Nullable<double> _C103_Zostatok;

		private System.Nullable<short> _C105_PodTypPohybu;

		private System.Nullable<double> _C106_SkladovaCenaPriemer;

		private System.Nullable<double> _C107_SkladovaCenaFIFO;

		/// <summary>
		/// Nullable&lt;decimal&gt; fields back the Money columns; SQL Server keeps only four
		/// decimal places for money, so extra digits in a decimal assigned here do not survive a
		/// save and reload.
		/// </summary>
		private System.Nullable<decimal> _C108_JednotkovaCenaZM;

		/// <summary>
		/// This is the only field typed as float, matching the Real DbType, which is 32-bit single
		/// precision with roughly seven significant digits.
		/// </summary>
		private System.Nullable<float> _C109_IneNakladyPerc;

		private System.Nullable<decimal> _C110_IneNakladySk;

		private System.Nullable<decimal> _C111_ZakladClo;

		private System.Nullable<double> _C112_PercZlava;

		private System.Nullable<double> _C113_JCenaCennikova;

		private System.Nullable<int> _C014_IDSposobZauctovania;

		private string _C024_KodSposobZauctovania;

		private System.Nullable<short> _C114_TypMD;

		private System.Nullable<short> _C115_TypDAL;

		private string _C116_MDSyntetickyUcet;

		private string _C117_MDAnalytickyUcet;

		private string _C118_DALSyntetickyUcet;

		private string _C119_DALAnalytickyUcet;

		private System.Nullable<double> _C104_VedlajsieNaklady;

		private string _C120_MJ;

		private System.Nullable<double> _C121_MJ_Mnozstvo;

		private string _C026_KodKrajinyPovodu_IST;

		private string _C098_OpisTovaru_IST;

		private string _C027_KodTovaru_IST;

		private System.Nullable<double> _C138_HmotnostKG_IST;

		private System.Nullable<double> _C139_MnozstvoVDMJ_IST;

		private System.Nullable<short> _C122_PoradoveCisloPolozky_IST;

		private string _C028_Kros_KodTovaru_IST;

		private System.Nullable<int> _C013_IDHlasenieIST;

		private System.Nullable<int> _C015_IDPolozkaIST;

		private System.Nullable<short> _C123_Zaokruhlenie;

		private System.Nullable<short> _C124_SposobZaokruhlenia;

		private System.Nullable<short> _C125_SadzbaDPH;

		private System.Nullable<short> _C126_Zaokruhlenie2Sposob;

		private string _C127_ZlavaNazov;

		private System.Nullable<double> _C131_JednotkovaCenaSDPH;

		private System.Nullable<short> _C132_CenyZadaneSDPH;

		private System.Nullable<double> _C133_JCenaCennikovaSDPH;

		private System.Nullable<double> _C134_JZlavaBezDPH;

		private System.Nullable<double> _C135_JZlavaSDPH;

		/// <summary>
		/// This string holds the VarChar(12) column as raw text. The class never parses or
		/// validates it, so any format rule is up to the code that reads it.
		/// </summary>
		private string _C059_Cas;

		/// <summary>
		/// LINQ to SQL needs a public parameterless constructor to create objects before it fills
		/// in their fields. It sets nothing, so a new object built in code has every column null
		/// until it is assigned.
		/// </summary>
		public T211_Pohyby()
		{
		}

		/// <summary>
		/// The column is a plain Int with no IsPrimaryKey or IsDbGenerated setting, so LINQ to SQL
		/// neither treats it as a key nor reads it back after an insert. Whatever value the object
		/// holds is the value it uses.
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
				// The != on two Nullable<int> values is the lifted operator. Null against null
				// compares equal and skips the write, while null against 5 compares unequal and
				// assigns 5. The skip only saves a redundant store, because no notification or
				// side effect hangs on the assignment.
				if ((this._C000_ID != value))
				{
					this._C000_ID = value;
				}
			}
		}

		/// <summary>
		/// SmallInt maps to short, so any value assigned here already lies between -32768 and
		/// 32767. No extra range check is needed in the class.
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C010_IDPVP", DbType="Int")]
		public System.Nullable<int> C010_IDPVP
		{
			get
			{
				return this._C010_IDPVP;
			}
			set
			{
				if ((this._C010_IDPVP != value))
				{
					this._C010_IDPVP = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C011_IDSkladKarta", DbType="Int")]
		public System.Nullable<int> C011_IDSkladKarta
		{
			get
			{
				return this._C011_IDSkladKarta;
			}
			set
			{
				if ((this._C011_IDSkladKarta != value))
				{
					this._C011_IDSkladKarta = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C012_IDObjPolozka", DbType="Int")]
		public System.Nullable<int> C012_IDObjPolozka
		{
			get
			{
				return this._C012_IDObjPolozka;
			}
			set
			{
				if ((this._C012_IDObjPolozka != value))
				{
					this._C012_IDObjPolozka = value;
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
		/// The VarChar(5) length is not checked in the setter. A longer string is kept in the
		/// object and only fails when the database rejects it on insert or update. VarChar is also
		/// non-Unicode, so characters outside the database code page may not round-trip.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C022_KodPredkontacie", DbType="VarChar(5)")]
		public string C022_KodPredkontacie
		{
			get
			{
				return this._C022_KodPredkontacie;
			}
			set
			{
				// On strings, != compares contents in ordinal order. Assigning an equal string
				// held in a different instance skips the write, but null and "" count as
				// different, so one replaces the other.
				if ((this._C022_KodPredkontacie != value))
				{
					this._C022_KodPredkontacie = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C060_Den", DbType="SmallInt")]
		public System.Nullable<short> C060_Den
		{
			get
			{
				return this._C060_Den;
			}
			set
			{
				if ((this._C060_Den != value))
				{
					this._C060_Den = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C061_Mes", DbType="SmallInt")]
		public System.Nullable<short> C061_Mes
		{
			get
			{
				return this._C061_Mes;
			}
			set
			{
				if ((this._C061_Mes != value))
				{
					this._C061_Mes = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C062_Rok", DbType="SmallInt")]
		public System.Nullable<short> C062_Rok
		{
			get
			{
				return this._C062_Rok;
			}
			set
			{
				if ((this._C062_Rok != value))
				{
					this._C062_Rok = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C063_ZarucnaDobaDen", DbType="SmallInt")]
		public System.Nullable<short> C063_ZarucnaDobaDen
		{
			get
			{
				return this._C063_ZarucnaDobaDen;
			}
			set
			{
				if ((this._C063_ZarucnaDobaDen != value))
				{
					this._C063_ZarucnaDobaDen = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C064_ZarucnaDobaMes", DbType="SmallInt")]
		public System.Nullable<short> C064_ZarucnaDobaMes
		{
			get
			{
				return this._C064_ZarucnaDobaMes;
			}
			set
			{
				if ((this._C064_ZarucnaDobaMes != value))
				{
					this._C064_ZarucnaDobaMes = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C065_ZarucnaDobaRok", DbType="SmallInt")]
		public System.Nullable<short> C065_ZarucnaDobaRok
		{
			get
			{
				return this._C065_ZarucnaDobaRok;
			}
			set
			{
				if ((this._C065_ZarucnaDobaRok != value))
				{
					this._C065_ZarucnaDobaRok = value;
				}
			}
		}

		/// <summary>
		/// Double comparison follows IEEE rules, so NaN != NaN is true. Assigning NaN therefore
		/// always takes the write branch, even when the field already holds NaN. Any other equal
		/// value, including 0.0 against -0.0, is skipped.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C100_Mnozstvo", DbType="Float")]
		public System.Nullable<double> C100_Mnozstvo
		{
			get
			{
				return this._C100_Mnozstvo;
			}
			set
			{
				if ((this._C100_Mnozstvo != value))
				{
					this._C100_Mnozstvo = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C101_JednotkovaCena", DbType="Float")]
		public System.Nullable<double> C101_JednotkovaCena
		{
			get
			{
				return this._C101_JednotkovaCena;
			}
			set
			{
				if ((this._C101_JednotkovaCena != value))
				{
					this._C101_JednotkovaCena = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C102_TypPohybu", DbType="SmallInt")]
		public System.Nullable<short> C102_TypPohybu
		{
			get
			{
				return this._C102_TypPohybu;
			}
			set
			{
				if ((this._C102_TypPohybu != value))
				{
					this._C102_TypPohybu = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C103_Zostatok", DbType="Float")]
		public System.Nullable<double> C103_Zostatok
		{
			get
			{
				return this._C103_Zostatok;
			}
			set
			{
				if ((this._C103_Zostatok != value))
				{
					this._C103_Zostatok = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C105_PodTypPohybu", DbType="SmallInt")]
		public System.Nullable<short> C105_PodTypPohybu
		{
			get
			{
				return this._C105_PodTypPohybu;
			}
			set
			{
				if ((this._C105_PodTypPohybu != value))
				{
					this._C105_PodTypPohybu = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C106_SkladovaCenaPriemer", DbType="Float")]
		public System.Nullable<double> C106_SkladovaCenaPriemer
		{
			get
			{
				return this._C106_SkladovaCenaPriemer;
			}
			set
			{
				if ((this._C106_SkladovaCenaPriemer != value))
				{
					this._C106_SkladovaCenaPriemer = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C107_SkladovaCenaFIFO", DbType="Float")]
		public System.Nullable<double> C107_SkladovaCenaFIFO
		{
			get
			{
				return this._C107_SkladovaCenaFIFO;
			}
			set
			{
				if ((this._C107_SkladovaCenaFIFO != value))
				{
					this._C107_SkladovaCenaFIFO = value;
				}
			}
		}

		/// <summary>
		/// Money accepts values up to about 922 trillion with four decimal places. A larger decimal
		/// assigned here is held without complaint until the database is asked to store it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C108_JednotkovaCenaZM", DbType="Money")]
		public System.Nullable<decimal> C108_JednotkovaCenaZM
		{
			get
			{
				return this._C108_JednotkovaCenaZM;
			}
			set
			{
				if ((this._C108_JednotkovaCenaZM != value))
				{
					this._C108_JednotkovaCenaZM = value;
				}
			}
		}

		/// <summary>
		/// Assigning a double to this property needs an explicit cast to float, which can lose
		/// precision, for example 0.1234567891 narrows to about 0.1234568.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C109_IneNakladyPerc", DbType="Real")]
		public System.Nullable<float> C109_IneNakladyPerc
		{
			get
			{
				return this._C109_IneNakladyPerc;
			}
			set
			{
				if ((this._C109_IneNakladyPerc != value))
				{
					this._C109_IneNakladyPerc = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C110_IneNakladySk", DbType="Money")]
		public System.Nullable<decimal> C110_IneNakladySk
		{
			get
			{
				return this._C110_IneNakladySk;
			}
			set
			{
				if ((this._C110_IneNakladySk != value))
				{
					this._C110_IneNakladySk = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C111_ZakladClo", DbType="Money")]
		public System.Nullable<decimal> C111_ZakladClo
		{
			get
			{
				return this._C111_ZakladClo;
			}
			set
			{
				if ((this._C111_ZakladClo != value))
				{
					this._C111_ZakladClo = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C112_PercZlava", DbType="Float")]
		public System.Nullable<double> C112_PercZlava
		{
			get
			{
				return this._C112_PercZlava;
			}
			set
			{
				if ((this._C112_PercZlava != value))
				{
					this._C112_PercZlava = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C113_JCenaCennikova", DbType="Float")]
		public System.Nullable<double> C113_JCenaCennikova
		{
			get
			{
				return this._C113_JCenaCennikova;
			}
			set
			{
				if ((this._C113_JCenaCennikova != value))
				{
					this._C113_JCenaCennikova = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C014_IDSposobZauctovania", DbType="Int")]
		public System.Nullable<int> C014_IDSposobZauctovania
		{
			get
			{
				return this._C014_IDSposobZauctovania;
			}
			set
			{
				if ((this._C014_IDSposobZauctovania != value))
				{
					this._C014_IDSposobZauctovania = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C024_KodSposobZauctovania", DbType="VarChar(5)")]
		public string C024_KodSposobZauctovania
		{
			get
			{
				return this._C024_KodSposobZauctovania;
			}
			set
			{
				if ((this._C024_KodSposobZauctovania != value))
				{
					this._C024_KodSposobZauctovania = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C114_TypMD", DbType="SmallInt")]
		public System.Nullable<short> C114_TypMD
		{
			get
			{
				return this._C114_TypMD;
			}
			set
			{
				if ((this._C114_TypMD != value))
				{
					this._C114_TypMD = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C115_TypDAL", DbType="SmallInt")]
		public System.Nullable<short> C115_TypDAL
		{
			get
			{
				return this._C115_TypDAL;
			}
			set
			{
				if ((this._C115_TypDAL != value))
				{
					this._C115_TypDAL = value;
				}
			}
		}

		/// <summary>
		/// VarChar(3) is the shortest string limit in the class besides VarChar(2). A value such as
		/// "1234" is accepted here and rejected only by the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C116_MDSyntetickyUcet", DbType="VarChar(3)")]
		public string C116_MDSyntetickyUcet
		{
			get
			{
				return this._C116_MDSyntetickyUcet;
			}
			set
			{
				if ((this._C116_MDSyntetickyUcet != value))
				{
					this._C116_MDSyntetickyUcet = value;
				}
			}
		}

		/// <summary>
		/// This string column allows six characters, twice the three of the VarChar(3) column
		/// before it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C117_MDAnalytickyUcet", DbType="VarChar(6)")]
		public string C117_MDAnalytickyUcet
		{
			get
			{
				return this._C117_MDAnalytickyUcet;
			}
			set
			{
				if ((this._C117_MDAnalytickyUcet != value))
				{
					this._C117_MDAnalytickyUcet = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C118_DALSyntetickyUcet", DbType="VarChar(3)")]
		public string C118_DALSyntetickyUcet
		{
			get
			{
				return this._C118_DALSyntetickyUcet;
			}
			set
			{
				if ((this._C118_DALSyntetickyUcet != value))
				{
					this._C118_DALSyntetickyUcet = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C119_DALAnalytickyUcet", DbType="VarChar(6)")]
		public string C119_DALAnalytickyUcet
		{
			get
			{
				return this._C119_DALAnalytickyUcet;
			}
			set
			{
				if ((this._C119_DALAnalytickyUcet != value))
				{
					this._C119_DALAnalytickyUcet = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C104_VedlajsieNaklady", DbType="Float")]
		public System.Nullable<double> C104_VedlajsieNaklady
		{
			get
			{
				return this._C104_VedlajsieNaklady;
			}
			set
			{
				if ((this._C104_VedlajsieNaklady != value))
				{
					this._C104_VedlajsieNaklady = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C120_MJ", DbType="VarChar(5)")]
		public string C120_MJ
		{
			get
			{
				return this._C120_MJ;
			}
			set
			{
				if ((this._C120_MJ != value))
				{
					this._C120_MJ = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C121_MJ_Mnozstvo", DbType="Float")]
		public System.Nullable<double> C121_MJ_Mnozstvo
		{
			get
			{
				return this._C121_MJ_Mnozstvo;
			}
			set
			{
				if ((this._C121_MJ_Mnozstvo != value))
				{
					this._C121_MJ_Mnozstvo = value;
				}
			}
		}

		/// <summary>
		/// VarChar(2) is the tightest string limit in the class, so any value of three or more
		/// characters cannot be written to the table.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C026_KodKrajinyPovodu_IST", DbType="VarChar(2)")]
		public string C026_KodKrajinyPovodu_IST
		{
			get
			{
				return this._C026_KodKrajinyPovodu_IST;
			}
			set
			{
				if ((this._C026_KodKrajinyPovodu_IST != value))
				{
					this._C026_KodKrajinyPovodu_IST = value;
				}
			}
		}

		/// <summary>
		/// Text columns cannot be compared in a SQL WHERE clause, so UpdateCheck.Never leaves this
		/// column out of the optimistic concurrency check that LINQ to SQL builds for updates. All
		/// other columns keep the default check. Text has no declared length, so this is the one
		/// string property with no size limit.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C098_OpisTovaru_IST", DbType="Text", UpdateCheck=UpdateCheck.Never)]
		public string C098_OpisTovaru_IST
		{
			get
			{
				return this._C098_OpisTovaru_IST;
			}
			set
			{
				if ((this._C098_OpisTovaru_IST != value))
				{
					this._C098_OpisTovaru_IST = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C027_KodTovaru_IST", DbType="VarChar(10)")]
		public string C027_KodTovaru_IST
		{
			get
			{
				return this._C027_KodTovaru_IST;
			}
			set
			{
				if ((this._C027_KodTovaru_IST != value))
				{
					this._C027_KodTovaru_IST = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C138_HmotnostKG_IST", DbType="Float")]
		public System.Nullable<double> C138_HmotnostKG_IST
		{
			get
			{
				return this._C138_HmotnostKG_IST;
			}
			set
			{
				if ((this._C138_HmotnostKG_IST != value))
				{
					this._C138_HmotnostKG_IST = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C139_MnozstvoVDMJ_IST", DbType="Float")]
		public System.Nullable<double> C139_MnozstvoVDMJ_IST
		{
			get
			{
				return this._C139_MnozstvoVDMJ_IST;
			}
			set
			{
				if ((this._C139_MnozstvoVDMJ_IST != value))
				{
					this._C139_MnozstvoVDMJ_IST = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C122_PoradoveCisloPolozky_IST", DbType="SmallInt")]
		public System.Nullable<short> C122_PoradoveCisloPolozky_IST
		{
			get
			{
				return this._C122_PoradoveCisloPolozky_IST;
			}
			set
			{
				if ((this._C122_PoradoveCisloPolozky_IST != value))
				{
					this._C122_PoradoveCisloPolozky_IST = value;
				}
			}
		}

		/// <summary>
		/// VarChar(13) allows three more characters than the VarChar(10) string column above. A
		/// value copied from that column always fits, but not the other way round.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C028_Kros_KodTovaru_IST", DbType="VarChar(13)")]
		public string C028_Kros_KodTovaru_IST
		{
			get
			{
				return this._C028_Kros_KodTovaru_IST;
			}
			set
			{
				if ((this._C028_Kros_KodTovaru_IST != value))
				{
					this._C028_Kros_KodTovaru_IST = value;
				}
			}
		}

		/// <summary>
		/// Like every Int column here, this carries no foreign-key or association mapping. Linking
		/// it to another table is up to the queries that use it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C013_IDHlasenieIST", DbType="Int")]
		public System.Nullable<int> C013_IDHlasenieIST
		{
			get
			{
				return this._C013_IDHlasenieIST;
			}
			set
			{
				if ((this._C013_IDHlasenieIST != value))
				{
					this._C013_IDHlasenieIST = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C015_IDPolozkaIST", DbType="Int")]
		public System.Nullable<int> C015_IDPolozkaIST
		{
			get
			{
				return this._C015_IDPolozkaIST;
			}
			set
			{
				if ((this._C015_IDPolozkaIST != value))
				{
					this._C015_IDPolozkaIST = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C123_Zaokruhlenie", DbType="SmallInt")]
		public System.Nullable<short> C123_Zaokruhlenie
		{
			get
			{
				return this._C123_Zaokruhlenie;
			}
			set
			{
				if ((this._C123_Zaokruhlenie != value))
				{
					this._C123_Zaokruhlenie = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C124_SposobZaokruhlenia", DbType="SmallInt")]
		public System.Nullable<short> C124_SposobZaokruhlenia
		{
			get
			{
				return this._C124_SposobZaokruhlenia;
			}
			set
			{
				if ((this._C124_SposobZaokruhlenia != value))
				{
					this._C124_SposobZaokruhlenia = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C125_SadzbaDPH", DbType="SmallInt")]
		public System.Nullable<short> C125_SadzbaDPH
		{
			get
			{
				return this._C125_SadzbaDPH;
			}
			set
			{
				if ((this._C125_SadzbaDPH != value))
				{
					this._C125_SadzbaDPH = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C126_Zaokruhlenie2Sposob", DbType="SmallInt")]
		public System.Nullable<short> C126_Zaokruhlenie2Sposob
		{
			get
			{
				return this._C126_Zaokruhlenie2Sposob;
			}
			set
			{
				if ((this._C126_Zaokruhlenie2Sposob != value))
				{
					this._C126_Zaokruhlenie2Sposob = value;
				}
			}
		}

		/// <summary>
		/// VarChar(50) is the widest bounded string in the class. The database, not this setter,
		/// rejects a longer value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C127_ZlavaNazov", DbType="VarChar(50)")]
		public string C127_ZlavaNazov
		{
			get
			{
				return this._C127_ZlavaNazov;
			}
			set
			{
				if ((this._C127_ZlavaNazov != value))
				{
					this._C127_ZlavaNazov = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C131_JednotkovaCenaSDPH", DbType="Float")]
		public System.Nullable<double> C131_JednotkovaCenaSDPH
		{
			get
			{
				return this._C131_JednotkovaCenaSDPH;
			}
			set
			{
				if ((this._C131_JednotkovaCenaSDPH != value))
				{
					this._C131_JednotkovaCenaSDPH = value;
				}
			}
		}

		/// <summary>
		/// This flag is stored as a plain SmallInt. Neither the property nor the class limits it to
		/// particular values.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C132_CenyZadaneSDPH", DbType="SmallInt")]
		public System.Nullable<short> C132_CenyZadaneSDPH
		{
			get
			{
				return this._C132_CenyZadaneSDPH;
			}
			set
			{
				if ((this._C132_CenyZadaneSDPH != value))
				{
					this._C132_CenyZadaneSDPH = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C133_JCenaCennikovaSDPH", DbType="Float")]
		public System.Nullable<double> C133_JCenaCennikovaSDPH
		{
			get
			{
				return this._C133_JCenaCennikovaSDPH;
			}
			set
			{
				if ((this._C133_JCenaCennikovaSDPH != value))
				{
					this._C133_JCenaCennikovaSDPH = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C134_JZlavaBezDPH", DbType="Float")]
		public System.Nullable<double> C134_JZlavaBezDPH
		{
			get
			{
				return this._C134_JZlavaBezDPH;
			}
			set
			{
				if ((this._C134_JZlavaBezDPH != value))
				{
					this._C134_JZlavaBezDPH = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C135_JZlavaSDPH", DbType="Float")]
		public System.Nullable<double> C135_JZlavaSDPH
		{
			get
			{
				return this._C135_JZlavaSDPH;
			}
			set
			{
				if ((this._C135_JZlavaSDPH != value))
				{
					this._C135_JZlavaSDPH = value;
				}
			}
		}

		/// <summary>
		/// The last mapped column. A new column would follow the same pattern: a private field, a
		/// property with a ColumnAttribute whose Storage names that field, and a DbType matching
		/// the table's definition.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C059_Cas", DbType="VarChar(12)")]
		public string C059_Cas
		{
			get
			{
				return this._C059_Cas;
			}
			set
			{
				if ((this._C059_Cas != value))
				{
					this._C059_Cas = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
