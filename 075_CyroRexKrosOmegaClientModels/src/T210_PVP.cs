/*
 * Maps each row of the dbo.T210_PVP table to an object for LINQ to SQL, with one nullable field
 * and one mapped property per column. The DataContext creates instances through the parameterless
 * constructor and writes column values into the backing fields named by each Storage argument, so
 * rows read from the database skip the setters, while application code that assigns properties
 * goes through them. Every setter stores the new value only when it differs from the current one
 * and raises no change notification. No member reads more than one field, so the class enforces no
 * rule linking columns; lengths, ranges and relations between values are left to the database.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace CyroRex.KrosOmegaClient.Models
{
	/// <summary>
	/// The table name includes its schema, so queries built from this class always address
	/// dbo.T210_PVP whatever the connection's default schema is. The class has no base type and is
	/// internal, so only code in the same assembly can name it in a query.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.T210_PVP")]
	internal class T210_PVP
	{
		/// <summary>
		/// Starts as null on a new instance. The matching ColumnAttribute sets neither IsPrimaryKey
		/// nor IsDbGenerated, so LINQ to SQL treats this as an ordinary column and does not write a
		/// generated value back into it after an insert.
		/// </summary>
		private System.Nullable<int> _C000_ID;
		
		/// <summary>
		/// Nullable&lt;short&gt; fields like this one back SmallInt columns. short covers the full
		/// SmallInt range of -32768 to 32767, so reading a row never overflows, and null stands for
		/// a database NULL.
		/// </summary>
		private System.Nullable<short> _C002_Oznaceny;
		
		private System.Nullable<short> _C003_Zamknuty;
		
		/// <summary>
		/// Int columns map to Nullable&lt;int&gt;, where null and zero are distinct states. A
		/// lifted test such as C005_IDFirma_Partner == 0 is false when the field is null.
		/// </summary>
		private System.Nullable<int> _C005_IDFirma_Partner;
		
		private System.Nullable<int> _C010_IDSklad;
		
		private System.Nullable<int> _C011_IDObjednavky;
		
		private System.Nullable<int> _C012_IDPartner;
		
		/// <summary>
		/// String fields get no length check in this class. The VarChar(n) in the matching
		/// ColumnAttribute is only mapping metadata, so a longer value is accepted here and meets
		/// the column limit only when the row reaches the database.
		/// </summary>
		private string _C022_KodEvidencia;
		
		private string _C023_KodCiselnaRada;
		
		private string _C030_CisloPVP;
		
		private string _C039_PartnerInterneCislo;
		
		/// <summary>
		/// Backs a Text column. It differs from the VarChar-backed fields only in its
		/// ColumnAttribute, which adds UpdateCheck.Never.
		/// </summary>
		private string _C045_PartnerFirmaStredisko;
		
		private string _C046_PartnerFirmaPrevadzka;
		
		private string _C047_PartnerUlica;
		
		private string _C048_PartnerPSC;
		
		private string _C049_PartnerMesto;
		
		private string _C051_PartnerICO;
		
		private System.Nullable<short> _C052_PartnerICOPoradoveCislo;
		
		private System.Nullable<short> _C060_Den;
		
		private System.Nullable<short> _C061_Mes;
		
		private System.Nullable<short> _C062_Rok;
		
		private string _C097_Poznamka;
		
		private System.Nullable<short> _C100_TypPohybu;
		
		/// <summary>
		/// Money columns map to Nullable&lt;decimal&gt;, which gives exact base-10 arithmetic. The
		/// Real and Float columns of this class map to float and double instead.
		/// </summary>
		private System.Nullable<decimal> _C101_VedlajsieNaklady;
		
		private System.Nullable<short> _C102_Zaokruhlenie;
		
		private System.Nullable<short> _C103_PodTypPohybu;
		
		private string _C104_DodaciList;
		
		private string _C105_Faktura;
		
		private string _C106_Vystavil;
		
		private System.Nullable<short> _C107_Uzavrety;
		
		/// <summary>
		/// Real is a 4-byte floating type, so Nullable&lt;float&gt; holds it without loss. A value
		/// such as 0.1f is kept as the nearest binary fraction, so exact equality tests on this
		/// field can fail where a decimal test would not.
		/// </summary>
		private System.Nullable<float> _C197_MnozstvoJednotkyVedl;
		
		private System.Nullable<float> _C198_KurzBankaVedl;
		
		private System.Nullable<decimal> _C199_IneVedlajsie;
		
		private string _C200_Mena;
		
		private System.Nullable<float> _C201_MnozstvoJednotky;
		
		private System.Nullable<float> _C203_KurzBanka;
		
		private System.Nullable<decimal> _C210_SumaSpoluZahranicnaMena;
		
		private string _C021_PartnerKod;
		
		private System.Nullable<int> _C013_IDCiselnyRad;
		
		private System.Nullable<short> _C004_Systemovy;
		
		private System.Nullable<int> _C014_IDSposobZauctovania;
		
		private string _C024_KodSposobZauctovania;
		
		private System.Nullable<short> _C108_Neuctovat;
		
		private System.Nullable<short> _C119_VytvorenyBlocek;
		
		private System.Nullable<short> _C120_ObjednavkovySystem;
		
		private System.Nullable<short> _C109_VNVsetky;
		
		private System.Nullable<int> _C110_IDEvidencieRG;
		
		private System.Nullable<int> _C111_IDCisRadaRG;
		
		private System.Nullable<int> _C112_IDEvidencieSP;
		
		private System.Nullable<int> _C113_IDCisRadaSP;
		
		private string _C114_CisloRG;
		
		private string _C115_CisloSP;
		
		private System.Nullable<short> _C116_TypPosty;
		
		/// <summary>
		/// Float is an 8-byte type and maps to Nullable&lt;double&gt;. C# has no implicit
		/// conversion between double and decimal, so combining this with a Money-backed property
		/// such as C210_SumaSpoluZahranicnaMena needs an explicit cast.
		/// </summary>
		private System.Nullable<double> _C211_SumaSpolu;
		
		private string _C025_KodClenskehoStatu_IST;
		
		private string _C026_DruhObchoduKodA_IST;
		
		private string _C027_DruhObchoduKodB_IST;
		
		private string _C028_KodDodaciePodmienky_IST;
		
		private string _C029_KodDruhDopravy_IST;
		
		private System.Nullable<short> _C121_Zaradit_IST;
		
		private string _C031_KodRegion_IST;
		
		private System.Nullable<short> _C122_PoradoveCisloHlasenia_IST;
		
		private System.Nullable<short> _C123_ObdobieHlaseniaMes_IST;
		
		private System.Nullable<short> _C124_ObdobieHlaseniaRok_IST;
		
		private System.Nullable<short> _C063_DenDVDP;
		
		private System.Nullable<short> _C064_MesDVDP;
		
		private System.Nullable<short> _C065_RokDVDP;
		
		private System.Nullable<double> _C202_KurzDPH;
		
		private System.Nullable<short> _C142_RecFond;
		
		private System.Nullable<short> _C125_VedlajsieNakladyPreIntrastat;
		
		private System.Nullable<short> _C126_UctovanieVN;
		
		private string _C127_MDSyntetickyUcetVN;
		
		private string _C128_MDAnalytickyUcetVN;
		
		private string _C129_DALSyntetickyUcetVN;
		
		private string _C130_DALAnalytickyUcetVN;
		
		private System.Nullable<int> _C015_IDPVPPrevodka;
		
		private System.Nullable<short> _C225_ZaokruhleniePolozky;
		
		private System.Nullable<short> _C131_SposobVypoctuDPH;
		
		private System.Nullable<short> _C235_StarySposobVypoctuDPHAkoKasa;
		
		private string _C044_PartnerFirmaMeno;
		
		private System.Nullable<int> _C016_IDSkladPrevodka;
		
		private System.Nullable<double> _C212_SumaSpoluSDPH;
		
		private System.Nullable<double> _C213_SumaSpoluSkladova;
		
		/// <summary>
		/// Last field declared. Field order has no effect on the mapping, because each property
		/// names its field through Storage.
		/// </summary>
		private string _C059_Cas;
		
		/// <summary>
		/// LINQ to SQL needs this parameterless constructor to materialize rows before writing
		/// column values into the fields. An instance created here starts with every field null,
		/// the nullable numbers as well as the strings.
		/// </summary>
		public T210_PVP()
		{
		}

		/// <summary>
		/// The attribute has no Name argument, so the column name defaults to the property name;
		/// renaming C000_ID changes the SQL column it reads. Renaming the field _C000_ID must be
		/// matched in the Storage string, or the mapping cannot find its member.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C000_ID", DbType="Int")]
		public System.Nullable<int> C000_ID
		{
			// Returns the field as stored. Null means either the column was NULL or nothing has
			// been assigned yet.
			get
			{
				return this._C000_ID;
			}
			set
			{
				// For Nullable<int> the lifted != treats two nulls as equal and null against any
				// number as unequal. Assigning null to a null field, or 5 to a field holding 5,
				// therefore skips the store.
				if ((this._C000_ID != value))
				{
					this._C000_ID = value;
				}
			}
		}
		
		/// <summary>
		/// The SmallInt DbType makes LINQ to SQL send short parameters. Assigning an int needs a
		/// cast such as (short)1, and in the default unchecked context a cast of 40000 wraps to
		/// -25536 instead of failing.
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
				// No PropertyChanging or PropertyChanged event follows, so LINQ to SQL detects
				// changes by comparing against the original values it kept. A skipped equal write
				// and a performed one end in the same state.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C010_IDSklad", DbType="Int")]
		public System.Nullable<int> C010_IDSklad
		{
			get
			{
				return this._C010_IDSklad;
			}
			set
			{
				if ((this._C010_IDSklad != value))
				{
					this._C010_IDSklad = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C011_IDObjednavky", DbType="Int")]
		public System.Nullable<int> C011_IDObjednavky
		{
			get
			{
				return this._C011_IDObjednavky;
			}
			set
			{
				if ((this._C011_IDObjednavky != value))
				{
					this._C011_IDObjednavky = value;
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
		
		/// <summary>
		/// The setter compares strings with ordinal, case-sensitive equality, so replacing "ab"
		/// with "AB" counts as a change even where a database collation would treat them as equal.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C022_KodEvidencia", DbType="VarChar(5)")]
		public string C022_KodEvidencia
		{
			get
			{
				return this._C022_KodEvidencia;
			}
			set
			{
				// Null and the empty string are distinct here. Assigning "" to a null field stores
				// it, and the database then receives an empty string rather than NULL.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C030_CisloPVP", DbType="VarChar(20)")]
		public string C030_CisloPVP
		{
			get
			{
				return this._C030_CisloPVP;
			}
			set
			{
				if ((this._C030_CisloPVP != value))
				{
					this._C030_CisloPVP = value;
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
		/// UpdateCheck.Never keeps this column out of the WHERE clause LINQ to SQL builds for
		/// optimistic concurrency on update and delete. SQL Server cannot compare Text values with
		/// =, so including the column in that check would make those statements fail.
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
				// The attribute only affects the conflict check, not what is saved. A new value
				// assigned through this setter is still written on submit.
				if ((this._C045_PartnerFirmaStredisko != value))
				{
					this._C045_PartnerFirmaStredisko = value;
				}
			}
		}
		
		/// <summary>
		/// This column has the same Text mapping and concurrency exclusion as
		/// C045_PartnerFirmaStredisko. A concurrent change to this column alone does not raise a
		/// change conflict when this row is submitted.
		/// </summary>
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
		/// VarChar does not pad, so a value shorter than six characters is kept exactly as given,
		/// both here and in the column.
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
		
		/// <summary>
		/// The value stays text, so leading zeros survive; converting it to a number would drop
		/// them.
		/// </summary>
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
		
		/// <summary>
		/// Reads null until set. A lifted comparison such as C052_PartnerICOPoradoveCislo &gt; 0 is
		/// false for null, the same as for zero, so such a test alone cannot tell the two cases
		/// apart.
		/// </summary>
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
		
		/// <summary>
		/// Another Text column excluded from concurrency checks. The field is a plain string rather
		/// than a deferred-loading wrapper, so the full text is read with every row that selects
		/// the entity.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C100_TypPohybu", DbType="SmallInt")]
		public System.Nullable<short> C100_TypPohybu
		{
			get
			{
				return this._C100_TypPohybu;
			}
			set
			{
				if ((this._C100_TypPohybu != value))
				{
					this._C100_TypPohybu = value;
				}
			}
		}
		
		/// <summary>
		/// Money holds four decimal places. A decimal with more, such as 1.23456m, does not come
		/// back unchanged after a save and reload.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C101_VedlajsieNaklady", DbType="Money")]
		public System.Nullable<decimal> C101_VedlajsieNaklady
		{
			get
			{
				return this._C101_VedlajsieNaklady;
			}
			set
			{
				if ((this._C101_VedlajsieNaklady != value))
				{
					this._C101_VedlajsieNaklady = value;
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C103_PodTypPohybu", DbType="SmallInt")]
		public System.Nullable<short> C103_PodTypPohybu
		{
			get
			{
				return this._C103_PodTypPohybu;
			}
			set
			{
				if ((this._C103_PodTypPohybu != value))
				{
					this._C103_PodTypPohybu = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C104_DodaciList", DbType="VarChar(20)")]
		public string C104_DodaciList
		{
			get
			{
				return this._C104_DodaciList;
			}
			set
			{
				if ((this._C104_DodaciList != value))
				{
					this._C104_DodaciList = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C105_Faktura", DbType="VarChar(20)")]
		public string C105_Faktura
		{
			get
			{
				return this._C105_Faktura;
			}
			set
			{
				if ((this._C105_Faktura != value))
				{
					this._C105_Faktura = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C106_Vystavil", DbType="VarChar(20)")]
		public string C106_Vystavil
		{
			get
			{
				return this._C106_Vystavil;
			}
			set
			{
				if ((this._C106_Vystavil != value))
				{
					this._C106_Vystavil = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C107_Uzavrety", DbType="SmallInt")]
		public System.Nullable<short> C107_Uzavrety
		{
			get
			{
				return this._C107_Uzavrety;
			}
			set
			{
				if ((this._C107_Uzavrety != value))
				{
					this._C107_Uzavrety = value;
				}
			}
		}
		
		/// <summary>
		/// Real maps to float?. Mixing it with a double? widens it implicitly, so
		/// C197_MnozstvoJednotkyVedl * C202_KurzDPH compiles and yields a double? that is null when
		/// either operand is null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C197_MnozstvoJednotkyVedl", DbType="Real")]
		public System.Nullable<float> C197_MnozstvoJednotkyVedl
		{
			get
			{
				return this._C197_MnozstvoJednotkyVedl;
			}
			set
			{
				// For float? the lifted != returns true when both sides hold NaN. Assigning NaN to
				// a field that already holds NaN therefore stores it again, with no other effect.
				if ((this._C197_MnozstvoJednotkyVedl != value))
				{
					this._C197_MnozstvoJednotkyVedl = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C198_KurzBankaVedl", DbType="Real")]
		public System.Nullable<float> C198_KurzBankaVedl
		{
			get
			{
				return this._C198_KurzBankaVedl;
			}
			set
			{
				if ((this._C198_KurzBankaVedl != value))
				{
					this._C198_KurzBankaVedl = value;
				}
			}
		}
		
		/// <summary>
		/// Adding this decimal? to C101_VedlajsieNaklady gives null whenever either side is null. A
		/// missing value makes the whole sum null unless a default is supplied, as in
		/// (C199_IneVedlajsie ?? 0m).
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C199_IneVedlajsie", DbType="Money")]
		public System.Nullable<decimal> C199_IneVedlajsie
		{
			get
			{
				return this._C199_IneVedlajsie;
			}
			set
			{
				if ((this._C199_IneVedlajsie != value))
				{
					this._C199_IneVedlajsie = value;
				}
			}
		}
		
		/// <summary>
		/// Any string is accepted, and its content is checked against nothing in this class.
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
		
		/// <summary>
		/// C201_MnozstvoJednotky and C203_KurzBanka are both Real. Their product is typed as
		/// float?, with about seven significant digits, unless one operand is first cast to double.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C201_MnozstvoJednotky", DbType="Real")]
		public System.Nullable<float> C201_MnozstvoJednotky
		{
			get
			{
				return this._C201_MnozstvoJednotky;
			}
			set
			{
				if ((this._C201_MnozstvoJednotky != value))
				{
					this._C201_MnozstvoJednotky = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C203_KurzBanka", DbType="Real")]
		public System.Nullable<float> C203_KurzBanka
		{
			get
			{
				return this._C203_KurzBanka;
			}
			set
			{
				if ((this._C203_KurzBanka != value))
				{
					this._C203_KurzBanka = value;
				}
			}
		}
		
		/// <summary>
		/// This decimal? sum sits beside the double? sums C211, C212 and C213. Comparing it with
		/// one of them needs a cast such as (double?)C210_SumaSpoluZahranicnaMena.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C210_SumaSpoluZahranicnaMena", DbType="Money")]
		public System.Nullable<decimal> C210_SumaSpoluZahranicnaMena
		{
			get
			{
				return this._C210_SumaSpoluZahranicnaMena;
			}
			set
			{
				if ((this._C210_SumaSpoluZahranicnaMena != value))
				{
					this._C210_SumaSpoluZahranicnaMena = value;
				}
			}
		}
		
		/// <summary>
		/// Properties do not follow the numeric prefixes: this C021 column comes after C210. The
		/// mapping is unaffected because each column is tied to its field by name, not by position.
		/// </summary>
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
		
		/// <summary>
		/// None of the Int properties in this class carries an AssociationAttribute. Reaching a row
		/// in another table from one of them takes a separate query or a join written by hand.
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
		
		/// <summary>
		/// The lifted operators treat null asymmetrically in memory: when the field is null,
		/// C004_Systemovy == 1 is false and C004_Systemovy != 1 is true.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C004_Systemovy", DbType="SmallInt")]
		public System.Nullable<short> C004_Systemovy
		{
			get
			{
				return this._C004_Systemovy;
			}
			set
			{
				if ((this._C004_Systemovy != value))
				{
					this._C004_Systemovy = value;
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
		
		/// <summary>
		/// Trailing spaces are kept exactly as assigned. SQL Server ignores trailing spaces in =
		/// comparisons, so "A " and "A" match in a query but count as different values in this
		/// setter.
		/// </summary>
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C108_Neuctovat", DbType="SmallInt")]
		public System.Nullable<short> C108_Neuctovat
		{
			get
			{
				return this._C108_Neuctovat;
			}
			set
			{
				if ((this._C108_Neuctovat != value))
				{
					this._C108_Neuctovat = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C119_VytvorenyBlocek", DbType="SmallInt")]
		public System.Nullable<short> C119_VytvorenyBlocek
		{
			get
			{
				return this._C119_VytvorenyBlocek;
			}
			set
			{
				if ((this._C119_VytvorenyBlocek != value))
				{
					this._C119_VytvorenyBlocek = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C120_ObjednavkovySystem", DbType="SmallInt")]
		public System.Nullable<short> C120_ObjednavkovySystem
		{
			get
			{
				return this._C120_ObjednavkovySystem;
			}
			set
			{
				if ((this._C120_ObjednavkovySystem != value))
				{
					this._C120_ObjednavkovySystem = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C109_VNVsetky", DbType="SmallInt")]
		public System.Nullable<short> C109_VNVsetky
		{
			get
			{
				return this._C109_VNVsetky;
			}
			set
			{
				if ((this._C109_VNVsetky != value))
				{
					this._C109_VNVsetky = value;
				}
			}
		}
		
		/// <summary>
		/// Each of the Int properties C110 to C113 is set on its own. Assigning one neither clears
		/// nor checks the others.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C110_IDEvidencieRG", DbType="Int")]
		public System.Nullable<int> C110_IDEvidencieRG
		{
			get
			{
				return this._C110_IDEvidencieRG;
			}
			set
			{
				if ((this._C110_IDEvidencieRG != value))
				{
					this._C110_IDEvidencieRG = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C111_IDCisRadaRG", DbType="Int")]
		public System.Nullable<int> C111_IDCisRadaRG
		{
			get
			{
				return this._C111_IDCisRadaRG;
			}
			set
			{
				if ((this._C111_IDCisRadaRG != value))
				{
					this._C111_IDCisRadaRG = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C112_IDEvidencieSP", DbType="Int")]
		public System.Nullable<int> C112_IDEvidencieSP
		{
			get
			{
				return this._C112_IDEvidencieSP;
			}
			set
			{
				if ((this._C112_IDEvidencieSP != value))
				{
					this._C112_IDEvidencieSP = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C113_IDCisRadaSP", DbType="Int")]
		public System.Nullable<int> C113_IDCisRadaSP
		{
			get
			{
				return this._C113_IDCisRadaSP;
			}
			set
			{
				if ((this._C113_IDCisRadaSP != value))
				{
					this._C113_IDCisRadaSP = value;
				}
			}
		}
		
		/// <summary>
		/// The setter keeps exactly what is assigned and trims nothing, so " X" and "X" are
		/// different values here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C114_CisloRG", DbType="VarChar(20)")]
		public string C114_CisloRG
		{
			get
			{
				return this._C114_CisloRG;
			}
			set
			{
				if ((this._C114_CisloRG != value))
				{
					this._C114_CisloRG = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C115_CisloSP", DbType="VarChar(20)")]
		public string C115_CisloSP
		{
			get
			{
				return this._C115_CisloSP;
			}
			set
			{
				if ((this._C115_CisloSP != value))
				{
					this._C115_CisloSP = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C116_TypPosty", DbType="SmallInt")]
		public System.Nullable<short> C116_TypPosty
		{
			get
			{
				return this._C116_TypPosty;
			}
			set
			{
				if ((this._C116_TypPosty != value))
				{
					this._C116_TypPosty = value;
				}
			}
		}
		
		/// <summary>
		/// double holds about 15 to 17 significant digits. Values summed in double carry small
		/// errors; for example, 0.1 + 0.2 gives 0.30000000000000004.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C211_SumaSpolu", DbType="Float")]
		public System.Nullable<double> C211_SumaSpolu
		{
			get
			{
				return this._C211_SumaSpolu;
			}
			set
			{
				if ((this._C211_SumaSpolu != value))
				{
					this._C211_SumaSpolu = value;
				}
			}
		}
		
		/// <summary>
		/// The columns whose names end in _IST are mapped like every other column. No rule fills,
		/// clears or validates them together.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C025_KodClenskehoStatu_IST", DbType="VarChar(2)")]
		public string C025_KodClenskehoStatu_IST
		{
			get
			{
				return this._C025_KodClenskehoStatu_IST;
			}
			set
			{
				if ((this._C025_KodClenskehoStatu_IST != value))
				{
					this._C025_KodClenskehoStatu_IST = value;
				}
			}
		}
		
		/// <summary>
		/// VarChar(1) still maps to string, not char. A longer value compiles and is limited only
		/// by the column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C026_DruhObchoduKodA_IST", DbType="VarChar(1)")]
		public string C026_DruhObchoduKodA_IST
		{
			get
			{
				return this._C026_DruhObchoduKodA_IST;
			}
			set
			{
				if ((this._C026_DruhObchoduKodA_IST != value))
				{
					this._C026_DruhObchoduKodA_IST = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C027_DruhObchoduKodB_IST", DbType="VarChar(1)")]
		public string C027_DruhObchoduKodB_IST
		{
			get
			{
				return this._C027_DruhObchoduKodB_IST;
			}
			set
			{
				if ((this._C027_DruhObchoduKodB_IST != value))
				{
					this._C027_DruhObchoduKodB_IST = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C028_KodDodaciePodmienky_IST", DbType="VarChar(3)")]
		public string C028_KodDodaciePodmienky_IST
		{
			get
			{
				return this._C028_KodDodaciePodmienky_IST;
			}
			set
			{
				if ((this._C028_KodDodaciePodmienky_IST != value))
				{
					this._C028_KodDodaciePodmienky_IST = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C029_KodDruhDopravy_IST", DbType="VarChar(2)")]
		public string C029_KodDruhDopravy_IST
		{
			get
			{
				return this._C029_KodDruhDopravy_IST;
			}
			set
			{
				if ((this._C029_KodDruhDopravy_IST != value))
				{
					this._C029_KodDruhDopravy_IST = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C121_Zaradit_IST", DbType="SmallInt")]
		public System.Nullable<short> C121_Zaradit_IST
		{
			get
			{
				return this._C121_Zaradit_IST;
			}
			set
			{
				if ((this._C121_Zaradit_IST != value))
				{
					this._C121_Zaradit_IST = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C031_KodRegion_IST", DbType="VarChar(1)")]
		public string C031_KodRegion_IST
		{
			get
			{
				return this._C031_KodRegion_IST;
			}
			set
			{
				if ((this._C031_KodRegion_IST != value))
				{
					this._C031_KodRegion_IST = value;
				}
			}
		}
		
		/// <summary>
		/// SmallInt values read back exactly as stored, unlike the Real and Float columns, so exact
		/// equality tests on this property are reliable.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C122_PoradoveCisloHlasenia_IST", DbType="SmallInt")]
		public System.Nullable<short> C122_PoradoveCisloHlasenia_IST
		{
			get
			{
				return this._C122_PoradoveCisloHlasenia_IST;
			}
			set
			{
				if ((this._C122_PoradoveCisloHlasenia_IST != value))
				{
					this._C122_PoradoveCisloHlasenia_IST = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C123_ObdobieHlaseniaMes_IST", DbType="SmallInt")]
		public System.Nullable<short> C123_ObdobieHlaseniaMes_IST
		{
			get
			{
				return this._C123_ObdobieHlaseniaMes_IST;
			}
			set
			{
				if ((this._C123_ObdobieHlaseniaMes_IST != value))
				{
					this._C123_ObdobieHlaseniaMes_IST = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C124_ObdobieHlaseniaRok_IST", DbType="SmallInt")]
		public System.Nullable<short> C124_ObdobieHlaseniaRok_IST
		{
			get
			{
				return this._C124_ObdobieHlaseniaRok_IST;
			}
			set
			{
				if ((this._C124_ObdobieHlaseniaRok_IST != value))
				{
					this._C124_ObdobieHlaseniaRok_IST = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C063_DenDVDP", DbType="SmallInt")]
		public System.Nullable<short> C063_DenDVDP
		{
			get
			{
				return this._C063_DenDVDP;
			}
			set
			{
				if ((this._C063_DenDVDP != value))
				{
					this._C063_DenDVDP = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C064_MesDVDP", DbType="SmallInt")]
		public System.Nullable<short> C064_MesDVDP
		{
			get
			{
				return this._C064_MesDVDP;
			}
			set
			{
				if ((this._C064_MesDVDP != value))
				{
					this._C064_MesDVDP = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C065_RokDVDP", DbType="SmallInt")]
		public System.Nullable<short> C065_RokDVDP
		{
			get
			{
				return this._C065_RokDVDP;
			}
			set
			{
				if ((this._C065_RokDVDP != value))
				{
					this._C065_RokDVDP = value;
				}
			}
		}
		
		/// <summary>
		/// Compares by exact bits under ==, so a value computed as 0.1 * 3 does not equal one
		/// assigned as 0.3.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C202_KurzDPH", DbType="Float")]
		public System.Nullable<double> C202_KurzDPH
		{
			get
			{
				return this._C202_KurzDPH;
			}
			set
			{
				if ((this._C202_KurzDPH != value))
				{
					this._C202_KurzDPH = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C142_RecFond", DbType="SmallInt")]
		public System.Nullable<short> C142_RecFond
		{
			get
			{
				return this._C142_RecFond;
			}
			set
			{
				if ((this._C142_RecFond != value))
				{
					this._C142_RecFond = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C125_VedlajsieNakladyPreIntrastat", DbType="SmallInt")]
		public System.Nullable<short> C125_VedlajsieNakladyPreIntrastat
		{
			get
			{
				return this._C125_VedlajsieNakladyPreIntrastat;
			}
			set
			{
				if ((this._C125_VedlajsieNakladyPreIntrastat != value))
				{
					this._C125_VedlajsieNakladyPreIntrastat = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C126_UctovanieVN", DbType="SmallInt")]
		public System.Nullable<short> C126_UctovanieVN
		{
			get
			{
				return this._C126_UctovanieVN;
			}
			set
			{
				if ((this._C126_UctovanieVN != value))
				{
					this._C126_UctovanieVN = value;
				}
			}
		}
		
		/// <summary>
		/// C127 to C130 are two VarChar(3) and two VarChar(6) strings. Nothing here requires them
		/// to be filled together, so any subset may be null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C127_MDSyntetickyUcetVN", DbType="VarChar(3)")]
		public string C127_MDSyntetickyUcetVN
		{
			get
			{
				return this._C127_MDSyntetickyUcetVN;
			}
			set
			{
				if ((this._C127_MDSyntetickyUcetVN != value))
				{
					this._C127_MDSyntetickyUcetVN = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C128_MDAnalytickyUcetVN", DbType="VarChar(6)")]
		public string C128_MDAnalytickyUcetVN
		{
			get
			{
				return this._C128_MDAnalytickyUcetVN;
			}
			set
			{
				if ((this._C128_MDAnalytickyUcetVN != value))
				{
					this._C128_MDAnalytickyUcetVN = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C129_DALSyntetickyUcetVN", DbType="VarChar(3)")]
		public string C129_DALSyntetickyUcetVN
		{
			get
			{
				return this._C129_DALSyntetickyUcetVN;
			}
			set
			{
				if ((this._C129_DALSyntetickyUcetVN != value))
				{
					this._C129_DALSyntetickyUcetVN = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C130_DALAnalytickyUcetVN", DbType="VarChar(6)")]
		public string C130_DALAnalytickyUcetVN
		{
			get
			{
				return this._C130_DALAnalytickyUcetVN;
			}
			set
			{
				if ((this._C130_DALAnalytickyUcetVN != value))
				{
					this._C130_DALAnalytickyUcetVN = value;
				}
			}
		}
		
		/// <summary>
		/// Starts as null, so an insert that never sets it sends NULL rather than zero.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C015_IDPVPPrevodka", DbType="Int")]
		public System.Nullable<int> C015_IDPVPPrevodka
		{
			get
			{
				return this._C015_IDPVPPrevodka;
			}
			set
			{
				if ((this._C015_IDPVPPrevodka != value))
				{
					this._C015_IDPVPPrevodka = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C225_ZaokruhleniePolozky", DbType="SmallInt")]
		public System.Nullable<short> C225_ZaokruhleniePolozky
		{
			get
			{
				return this._C225_ZaokruhleniePolozky;
			}
			set
			{
				if ((this._C225_ZaokruhleniePolozky != value))
				{
					this._C225_ZaokruhleniePolozky = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C131_SposobVypoctuDPH", DbType="SmallInt")]
		public System.Nullable<short> C131_SposobVypoctuDPH
		{
			get
			{
				return this._C131_SposobVypoctuDPH;
			}
			set
			{
				if ((this._C131_SposobVypoctuDPH != value))
				{
					this._C131_SposobVypoctuDPH = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C235_StarySposobVypoctuDPHAkoKasa", DbType="SmallInt")]
		public System.Nullable<short> C235_StarySposobVypoctuDPHAkoKasa
		{
			get
			{
				return this._C235_StarySposobVypoctuDPHAkoKasa;
			}
			set
			{
				if ((this._C235_StarySposobVypoctuDPHAkoKasa != value))
				{
					this._C235_StarySposobVypoctuDPHAkoKasa = value;
				}
			}
		}
		
		/// <summary>
		/// VarChar(75) is the longest declared VarChar limit in this class. The Text columns have
		/// no declared limit.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C016_IDSkladPrevodka", DbType="Int")]
		public System.Nullable<int> C016_IDSkladPrevodka
		{
			get
			{
				return this._C016_IDSkladPrevodka;
			}
			set
			{
				if ((this._C016_IDSkladPrevodka != value))
				{
					this._C016_IDSkladPrevodka = value;
				}
			}
		}
		
		/// <summary>
		/// Like the other Float sums, this is stored independently. The class does not derive it
		/// from C211_SumaSpolu or any other column, so keeping the totals consistent is up to the
		/// code that assigns them.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C212_SumaSpoluSDPH", DbType="Float")]
		public System.Nullable<double> C212_SumaSpoluSDPH
		{
			get
			{
				return this._C212_SumaSpoluSDPH;
			}
			set
			{
				if ((this._C212_SumaSpoluSDPH != value))
				{
					this._C212_SumaSpoluSDPH = value;
				}
			}
		}
		
		/// <summary>
		/// The value is returned exactly as the database supplied it or as last assigned. No
		/// rounding is applied.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C213_SumaSpoluSkladova", DbType="Float")]
		public System.Nullable<double> C213_SumaSpoluSkladova
		{
			get
			{
				return this._C213_SumaSpoluSkladova;
			}
			set
			{
				if ((this._C213_SumaSpoluSkladova != value))
				{
					this._C213_SumaSpoluSkladova = value;
				}
			}
		}
		
		/// <summary>
		/// Mapped as VarChar(12) text, not a time or DateTime type. Ordering by it in a query
		/// compares characters, so "9" sorts after "10".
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
				// As in every setter here, nothing but the store happens on change. Code that
				// needs to react to a new value must do so where it assigns the property.
				if ((this._C059_Cas != value))
				{
					this._C059_Cas = value;
				}
			}
		}
	}
}
