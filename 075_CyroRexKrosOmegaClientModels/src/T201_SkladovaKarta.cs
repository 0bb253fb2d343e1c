/*
 * Maps rows of the dbo.T201_SkladovaKarta table for LINQ to SQL. Each column has a private
 * nullable field and a public property whose ColumnAttribute names that field as Storage and gives
 * the SQL type. Every property has the same shape: a getter that returns the field, and a setter
 * that writes the field only when the new value differs, with no change events raised. A second
 * partial declaration adds DateOfChange, a read-only value built in memory by joining the C151 to
 * C154 change columns into text and parsing it. The constructor does nothing, so every field stays
 * null until a query fills it or a caller sets it.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Globalization;
namespace CyroRex.KrosOmegaClient.Models
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.T201_SkladovaKarta")]
	internal partial class T201_SkladovaKarta
	{
		
		/// <summary>
		/// Every value-type field is wrapped in Nullable so a database NULL survives the round
		/// trip: for such a row HasValue is false, rather than the value reading as zero.
		/// </summary>
		private System.Nullable<int> _C000_ID;
		
		/// <summary>
		/// _C002_Oznaceny and _C003_Zamknuty are SmallInt columns held as short. Any value from
		/// -32768 to 32767 is stored, and this class gives no meaning to particular values.
		/// </summary>
		private System.Nullable<short> _C002_Oznaceny;
		
		private System.Nullable<short> _C003_Zamknuty;
		
		private System.Nullable<int> _C010_IDSklad;
		
		/// <summary>
		/// A string field holds null for a database NULL, and the setters treat null as different
		/// from the empty string. Their != compares text by ordinal value, not by reference.
		/// </summary>
		private string _C021_KodCiselnaRada;
		
		/// <summary>
		/// _C022_Den, _C023_Mes and _C024_Rok are three separate SmallInt columns, and nothing here
		/// checks that together they form a real calendar day.
		/// </summary>
		private System.Nullable<short> _C022_Den;
		
		private System.Nullable<short> _C023_Mes;
		
		private System.Nullable<short> _C024_Rok;
		
		private string _C025_KodEvidencia;
		
		private string _C097_Poznamka;
		
		private string _C104_JKPOV;
		
		/// <summary>
		/// _C105_Min and _C106_Max are stored independently, and nothing in this class checks that
		/// one is not above the other.
		/// </summary>
		private System.Nullable<double> _C105_Min;
		
		private System.Nullable<double> _C106_Max;
		
		private string _C107_Jednotka;
		
		private System.Nullable<short> _C108_Zostava;
		
		/// <summary>
		/// _C109_Mnozstvo and the other Float columns use double, so decimal fractions such as 0.1
		/// are held only approximately and sums can show small rounding errors.
		/// </summary>
		private System.Nullable<double> _C109_Mnozstvo;
		
		private System.Nullable<double> _C110_PriemernaCena;
		
		private System.Nullable<short> _C111_SadzbaDPH;
		
		/// <summary>
		/// Money columns map to decimal, which holds the value exactly in base ten. SQL Server
		/// money keeps four decimal places, so any extra places do not survive storage.
		/// </summary>
		private System.Nullable<decimal> _C112_PoslednaCena;
		
		/// <summary>
		/// Real columns map to float, which keeps only about seven significant digits. A value set
		/// here may therefore read back slightly different after a save and reload.
		/// </summary>
		private System.Nullable<float> _C113_DovoznaPrirazka;
		
		private System.Nullable<float> _C114_Clo;
		
		private System.Nullable<short> _C116_ZarucnaDoba;
		
		private System.Nullable<short> _C117_ZarucnaDobaTyp;
		
		private System.Nullable<double> _C119_Rezervovane;
		
		private System.Nullable<short> _C120_TypKarty;
		
		private string _C121_SkratenyNazov;
		
		private string _C122_CSN;
		
		private string _C123_DIN;
		
		private string _C124_BN;
		
		private System.Nullable<double> _C125_BezneMnozstvo;
		
		private System.Nullable<double> _C126_MankoPrebytok;
		
		private System.Nullable<double> _C127_MankoPrebytokSk;
		
		private string _C225_SyntetickyUcet;
		
		private string _C226_AnalytickyUcet;
		
		private System.Nullable<double> _C128_HmotnostMJ;
		
		/// <summary>
		/// _C013_IDCiselnyRad is declared among the later fields although its column number is
		/// lower. Field order does not affect the mapping, which follows each ColumnAttribute by
		/// member.
		/// </summary>
		private System.Nullable<int> _C013_IDCiselnyRad;
		
		private string _C129_ColnySadzobnik;
		
		private System.Nullable<short> _C130_TypPredmetFakturacie;
		
		private string _C131_PredmetFakturacie;
		
		private string _C030_CisloKarty;
		
		private string _C227_SyntetickyUcetFakt;
		
		private string _C228_AnalytickyUcetFakt;
		
		private System.Nullable<short> _C132_TovarovaSkupina;
		
		private System.Nullable<int> _C011_IDLinkKarta;
		
		private System.Nullable<double> _C133_MnozstvoDosleObj;
		
		private System.Nullable<double> _C134_MnozstvoOdoslObj;
		
		private System.Nullable<short> _C135_PomocnyPriznak;
		
		/// <summary>
		/// _C136 and _C137 are two separate Money values, and nothing here derives one from the
		/// other or from _C111_SadzbaDPH.
		/// </summary>
		private System.Nullable<decimal> _C136_PredvolenaPredajnaCena;
		
		private System.Nullable<decimal> _C137_PredvolenaPredajnaCenaSDPH;
		
		private string _C229_SyntetickyUcetObst;
		
		private string _C230_AnalytickyUcetObst;
		
		private string _C026_KodKrajinyPovodu_IST;
		
		private string _C098_OpisTovaru_IST;
		
		private string _C027_KodTovaru_IST;
		
		private System.Nullable<double> _C138_KoeficientPreKG_IST;
		
		private System.Nullable<double> _C139_KoeficientPreDMJ_IST;
		
		private System.Nullable<int> _C103_PLU;
		
		private System.Nullable<short> _C090_Neaktivny;
		
		private string _C140_MJPreJC;
		
		private System.Nullable<double> _C141_MJPreJCKoef;
		
		private System.Nullable<double> _C142_KoefRecFond;
		
		private string _C028_Kros_KodTovaru_IST;
		
		private string _C231_SyntetickyUcetNakl;
		
		private string _C232_AnalytickyUcetNakl;
		
		private System.Nullable<double> _C143_ObjemMJ;
		
		/// <summary>
		/// _C005_IDCislo is a VarChar(16) string, unlike the Int ID columns such as _C000_ID.
		/// </summary>
		private string _C005_IDCislo;
		
		private System.Nullable<short> _C007_PCPrechodu;
		
		private string _C100_Nazov;
		
		private string _C102_EAN;
		
		/// <summary>
		/// The day, month and year of the change are three separate SmallInt columns, and the time
		/// is text in _C154_CasZmeny. DateOfChange reassembles them.
		/// </summary>
		private System.Nullable<short> _C144_JeVPrepocteObj;
		
		private string _C101_Nazov2;
		
		private string _C115_Volne;
		
		private System.Nullable<short> _C151_DenZmeny;
		
		private System.Nullable<short> _C152_MesZmeny;
		
		private System.Nullable<short> _C153_RokZmeny;
		
		private string _C154_CasZmeny;
		
		private System.Nullable<short> _C155_DoEshopu;
		
		/// <summary>
		/// The e-shop stamp is split the same way as the change stamp, with day, month and year in
		/// SmallInt columns and the time as text.
		/// </summary>
		private System.Nullable<short> _C156_DenEshop;
		
		private System.Nullable<short> _C157_MesEshop;
		
		private System.Nullable<short> _C158_RokEshop;
		
		private string _C159_CasEshop;
		
		private System.Nullable<short> _C160_TypMakrokarty;
		
		/// <summary>
		/// LINQ to SQL materializes rows through this parameterless constructor and then fills the
		/// storage fields. Any work added here runs before the column values are present.
		/// </summary>
		public T201_SkladovaKarta()
		{
		}
		
		/// <summary>
		/// Storage points LINQ to SQL at the private field, so rows loaded from the database are
		/// written straight into _C000_ID without passing through the setter below. No member
		/// carries IsPrimaryKey, so LINQ to SQL has no identity member for this type.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C000_ID", DbType="Int")]
		public System.Nullable<int> C000_ID
		{
			get
			{
				// Returns the field as stored. For a loaded row this is the value LINQ to SQL
				// wrote through Storage, untouched by the setter.
				return this._C000_ID;
			}
			set
			{
				// Lifted != on Nullable treats two nulls as equal and null against any value as
				// different. For example, null to 5 writes and 5 to 5 is skipped. Since no event
				// is raised, skipping only avoids a redundant write.
				if ((this._C000_ID != value))
				{
					// This is the only statement that changes state; nothing else in the class
					// runs on a set.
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
		
		/// <summary>
		/// No association attribute is declared for this Int column, so LINQ to SQL loads it as a
		/// plain number and fetches no related row.
		/// </summary>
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
		
		/// <summary>
		/// VarChar(5) limits the stored text to five characters. The setter does not check length,
		/// so a longer string is accepted here and only the database applies the limit.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C021_KodCiselnaRada", DbType="VarChar(5)")]
		public string C021_KodCiselnaRada
		{
			get
			{
				return this._C021_KodCiselnaRada;
			}
			set
			{
				if ((this._C021_KodCiselnaRada != value))
				{
					this._C021_KodCiselnaRada = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C022_Den", DbType="SmallInt")]
		public System.Nullable<short> C022_Den
		{
			get
			{
				return this._C022_Den;
			}
			set
			{
				if ((this._C022_Den != value))
				{
					this._C022_Den = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C023_Mes", DbType="SmallInt")]
		public System.Nullable<short> C023_Mes
		{
			get
			{
				return this._C023_Mes;
			}
			set
			{
				if ((this._C023_Mes != value))
				{
					this._C023_Mes = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C024_Rok", DbType="SmallInt")]
		public System.Nullable<short> C024_Rok
		{
			get
			{
				return this._C024_Rok;
			}
			set
			{
				if ((this._C024_Rok != value))
				{
					this._C024_Rok = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C025_KodEvidencia", DbType="VarChar(5)")]
		public string C025_KodEvidencia
		{
			get
			{
				return this._C025_KodEvidencia;
			}
			set
			{
				if ((this._C025_KodEvidencia != value))
				{
					this._C025_KodEvidencia = value;
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this Text column out of the WHERE clause that LINQ to SQL
		/// builds for optimistic concurrency checks, because SQL Server cannot compare text values
		/// with =. A concurrent edit to this column is therefore not detected.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C104_JKPOV", DbType="VarChar(12)")]
		public string C104_JKPOV
		{
			get
			{
				return this._C104_JKPOV;
			}
			set
			{
				if ((this._C104_JKPOV != value))
				{
					this._C104_JKPOV = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C105_Min", DbType="Float")]
		public System.Nullable<double> C105_Min
		{
			get
			{
				return this._C105_Min;
			}
			set
			{
				// double != returns true when both sides are NaN, so assigning NaN writes the
				// field every time. Other values follow the usual equality.
				if ((this._C105_Min != value))
				{
					this._C105_Min = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C106_Max", DbType="Float")]
		public System.Nullable<double> C106_Max
		{
			get
			{
				return this._C106_Max;
			}
			set
			{
				if ((this._C106_Max != value))
				{
					this._C106_Max = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C107_Jednotka", DbType="VarChar(5)")]
		public string C107_Jednotka
		{
			get
			{
				return this._C107_Jednotka;
			}
			set
			{
				if ((this._C107_Jednotka != value))
				{
					this._C107_Jednotka = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C108_Zostava", DbType="SmallInt")]
		public System.Nullable<short> C108_Zostava
		{
			get
			{
				return this._C108_Zostava;
			}
			set
			{
				if ((this._C108_Zostava != value))
				{
					this._C108_Zostava = value;
				}
			}
		}
		
		/// <summary>
		/// C109, C119, C133 and C134 are all independent Float columns. This class computes no
		/// totals or balances between them.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C109_Mnozstvo", DbType="Float")]
		public System.Nullable<double> C109_Mnozstvo
		{
			get
			{
				return this._C109_Mnozstvo;
			}
			set
			{
				if ((this._C109_Mnozstvo != value))
				{
					this._C109_Mnozstvo = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C110_PriemernaCena", DbType="Float")]
		public System.Nullable<double> C110_PriemernaCena
		{
			get
			{
				return this._C110_PriemernaCena;
			}
			set
			{
				if ((this._C110_PriemernaCena != value))
				{
					this._C110_PriemernaCena = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C111_SadzbaDPH", DbType="SmallInt")]
		public System.Nullable<short> C111_SadzbaDPH
		{
			get
			{
				return this._C111_SadzbaDPH;
			}
			set
			{
				if ((this._C111_SadzbaDPH != value))
				{
					this._C111_SadzbaDPH = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C112_PoslednaCena", DbType="Money")]
		public System.Nullable<decimal> C112_PoslednaCena
		{
			get
			{
				return this._C112_PoslednaCena;
			}
			set
			{
				if ((this._C112_PoslednaCena != value))
				{
					this._C112_PoslednaCena = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C113_DovoznaPrirazka", DbType="Real")]
		public System.Nullable<float> C113_DovoznaPrirazka
		{
			get
			{
				return this._C113_DovoznaPrirazka;
			}
			set
			{
				if ((this._C113_DovoznaPrirazka != value))
				{
					this._C113_DovoznaPrirazka = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C114_Clo", DbType="Real")]
		public System.Nullable<float> C114_Clo
		{
			get
			{
				return this._C114_Clo;
			}
			set
			{
				if ((this._C114_Clo != value))
				{
					this._C114_Clo = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C116_ZarucnaDoba", DbType="SmallInt")]
		public System.Nullable<short> C116_ZarucnaDoba
		{
			get
			{
				return this._C116_ZarucnaDoba;
			}
			set
			{
				if ((this._C116_ZarucnaDoba != value))
				{
					this._C116_ZarucnaDoba = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C117_ZarucnaDobaTyp", DbType="SmallInt")]
		public System.Nullable<short> C117_ZarucnaDobaTyp
		{
			get
			{
				return this._C117_ZarucnaDobaTyp;
			}
			set
			{
				if ((this._C117_ZarucnaDobaTyp != value))
				{
					this._C117_ZarucnaDobaTyp = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C119_Rezervovane", DbType="Float")]
		public System.Nullable<double> C119_Rezervovane
		{
			get
			{
				return this._C119_Rezervovane;
			}
			set
			{
				if ((this._C119_Rezervovane != value))
				{
					this._C119_Rezervovane = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C120_TypKarty", DbType="SmallInt")]
		public System.Nullable<short> C120_TypKarty
		{
			get
			{
				return this._C120_TypKarty;
			}
			set
			{
				if ((this._C120_TypKarty != value))
				{
					this._C120_TypKarty = value;
				}
			}
		}
		
		/// <summary>
		/// Text here has no length limit in the mapping, unlike the VarChar columns around it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C121_SkratenyNazov", DbType="Text", UpdateCheck=UpdateCheck.Never)]
		public string C121_SkratenyNazov
		{
			get
			{
				return this._C121_SkratenyNazov;
			}
			set
			{
				if ((this._C121_SkratenyNazov != value))
				{
					this._C121_SkratenyNazov = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C122_CSN", DbType="VarChar(12)")]
		public string C122_CSN
		{
			get
			{
				return this._C122_CSN;
			}
			set
			{
				if ((this._C122_CSN != value))
				{
					this._C122_CSN = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C123_DIN", DbType="VarChar(12)")]
		public string C123_DIN
		{
			get
			{
				return this._C123_DIN;
			}
			set
			{
				if ((this._C123_DIN != value))
				{
					this._C123_DIN = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C124_BN", DbType="VarChar(12)")]
		public string C124_BN
		{
			get
			{
				return this._C124_BN;
			}
			set
			{
				if ((this._C124_BN != value))
				{
					this._C124_BN = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C125_BezneMnozstvo", DbType="Float")]
		public System.Nullable<double> C125_BezneMnozstvo
		{
			get
			{
				return this._C125_BezneMnozstvo;
			}
			set
			{
				if ((this._C125_BezneMnozstvo != value))
				{
					this._C125_BezneMnozstvo = value;
				}
			}
		}
		
		/// <summary>
		/// Float columns may hold negative values, and the setter accepts any double, including
		/// infinities.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C126_MankoPrebytok", DbType="Float")]
		public System.Nullable<double> C126_MankoPrebytok
		{
			get
			{
				return this._C126_MankoPrebytok;
			}
			set
			{
				if ((this._C126_MankoPrebytok != value))
				{
					this._C126_MankoPrebytok = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C127_MankoPrebytokSk", DbType="Float")]
		public System.Nullable<double> C127_MankoPrebytokSk
		{
			get
			{
				return this._C127_MankoPrebytokSk;
			}
			set
			{
				if ((this._C127_MankoPrebytokSk != value))
				{
					this._C127_MankoPrebytokSk = value;
				}
			}
		}
		
		/// <summary>
		/// The C225/C226 pair stores a VarChar(3) and a VarChar(6) value. The Fakt, Obst and Nakl
		/// pairs below use the same widths, and nothing links the two halves of a pair.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C225_SyntetickyUcet", DbType="VarChar(3)")]
		public string C225_SyntetickyUcet
		{
			get
			{
				return this._C225_SyntetickyUcet;
			}
			set
			{
				if ((this._C225_SyntetickyUcet != value))
				{
					this._C225_SyntetickyUcet = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C226_AnalytickyUcet", DbType="VarChar(6)")]
		public string C226_AnalytickyUcet
		{
			get
			{
				return this._C226_AnalytickyUcet;
			}
			set
			{
				if ((this._C226_AnalytickyUcet != value))
				{
					this._C226_AnalytickyUcet = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C128_HmotnostMJ", DbType="Float")]
		public System.Nullable<double> C128_HmotnostMJ
		{
			get
			{
				return this._C128_HmotnostMJ;
			}
			set
			{
				if ((this._C128_HmotnostMJ != value))
				{
					this._C128_HmotnostMJ = value;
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C129_ColnySadzobnik", DbType="VarChar(10)")]
		public string C129_ColnySadzobnik
		{
			get
			{
				return this._C129_ColnySadzobnik;
			}
			set
			{
				if ((this._C129_ColnySadzobnik != value))
				{
					this._C129_ColnySadzobnik = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C130_TypPredmetFakturacie", DbType="SmallInt")]
		public System.Nullable<short> C130_TypPredmetFakturacie
		{
			get
			{
				return this._C130_TypPredmetFakturacie;
			}
			set
			{
				if ((this._C130_TypPredmetFakturacie != value))
				{
					this._C130_TypPredmetFakturacie = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C131_PredmetFakturacie", DbType="Text", UpdateCheck=UpdateCheck.Never)]
		public string C131_PredmetFakturacie
		{
			get
			{
				return this._C131_PredmetFakturacie;
			}
			set
			{
				if ((this._C131_PredmetFakturacie != value))
				{
					this._C131_PredmetFakturacie = value;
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C227_SyntetickyUcetFakt", DbType="VarChar(3)")]
		public string C227_SyntetickyUcetFakt
		{
			get
			{
				return this._C227_SyntetickyUcetFakt;
			}
			set
			{
				if ((this._C227_SyntetickyUcetFakt != value))
				{
					this._C227_SyntetickyUcetFakt = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C228_AnalytickyUcetFakt", DbType="VarChar(6)")]
		public string C228_AnalytickyUcetFakt
		{
			get
			{
				return this._C228_AnalytickyUcetFakt;
			}
			set
			{
				if ((this._C228_AnalytickyUcetFakt != value))
				{
					this._C228_AnalytickyUcetFakt = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C132_TovarovaSkupina", DbType="SmallInt")]
		public System.Nullable<short> C132_TovarovaSkupina
		{
			get
			{
				return this._C132_TovarovaSkupina;
			}
			set
			{
				if ((this._C132_TovarovaSkupina != value))
				{
					this._C132_TovarovaSkupina = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C011_IDLinkKarta", DbType="Int")]
		public System.Nullable<int> C011_IDLinkKarta
		{
			get
			{
				return this._C011_IDLinkKarta;
			}
			set
			{
				if ((this._C011_IDLinkKarta != value))
				{
					this._C011_IDLinkKarta = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C133_MnozstvoDosleObj", DbType="Float")]
		public System.Nullable<double> C133_MnozstvoDosleObj
		{
			get
			{
				return this._C133_MnozstvoDosleObj;
			}
			set
			{
				if ((this._C133_MnozstvoDosleObj != value))
				{
					this._C133_MnozstvoDosleObj = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C134_MnozstvoOdoslObj", DbType="Float")]
		public System.Nullable<double> C134_MnozstvoOdoslObj
		{
			get
			{
				return this._C134_MnozstvoOdoslObj;
			}
			set
			{
				if ((this._C134_MnozstvoOdoslObj != value))
				{
					this._C134_MnozstvoOdoslObj = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C135_PomocnyPriznak", DbType="SmallInt")]
		public System.Nullable<short> C135_PomocnyPriznak
		{
			get
			{
				return this._C135_PomocnyPriznak;
			}
			set
			{
				if ((this._C135_PomocnyPriznak != value))
				{
					this._C135_PomocnyPriznak = value;
				}
			}
		}
		
		/// <summary>
		/// Decimal comparison in this setter is by value, so assigning 1.00 after 1.0 is skipped
		/// and the first scale stays in the field.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C136_PredvolenaPredajnaCena", DbType="Money")]
		public System.Nullable<decimal> C136_PredvolenaPredajnaCena
		{
			get
			{
				return this._C136_PredvolenaPredajnaCena;
			}
			set
			{
				if ((this._C136_PredvolenaPredajnaCena != value))
				{
					this._C136_PredvolenaPredajnaCena = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C137_PredvolenaPredajnaCenaSDPH", DbType="Money")]
		public System.Nullable<decimal> C137_PredvolenaPredajnaCenaSDPH
		{
			get
			{
				return this._C137_PredvolenaPredajnaCenaSDPH;
			}
			set
			{
				if ((this._C137_PredvolenaPredajnaCenaSDPH != value))
				{
					this._C137_PredvolenaPredajnaCenaSDPH = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C229_SyntetickyUcetObst", DbType="VarChar(3)")]
		public string C229_SyntetickyUcetObst
		{
			get
			{
				return this._C229_SyntetickyUcetObst;
			}
			set
			{
				if ((this._C229_SyntetickyUcetObst != value))
				{
					this._C229_SyntetickyUcetObst = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C230_AnalytickyUcetObst", DbType="VarChar(6)")]
		public string C230_AnalytickyUcetObst
		{
			get
			{
				return this._C230_AnalytickyUcetObst;
			}
			set
			{
				if ((this._C230_AnalytickyUcetObst != value))
				{
					this._C230_AnalytickyUcetObst = value;
				}
			}
		}
		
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
		
		/// <summary>
		/// C138 and C139 are Float factors stored as double. No code here applies them, and a null
		/// factor is a separate state from 1 or 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C138_KoeficientPreKG_IST", DbType="Float")]
		public System.Nullable<double> C138_KoeficientPreKG_IST
		{
			get
			{
				return this._C138_KoeficientPreKG_IST;
			}
			set
			{
				if ((this._C138_KoeficientPreKG_IST != value))
				{
					this._C138_KoeficientPreKG_IST = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C139_KoeficientPreDMJ_IST", DbType="Float")]
		public System.Nullable<double> C139_KoeficientPreDMJ_IST
		{
			get
			{
				return this._C139_KoeficientPreDMJ_IST;
			}
			set
			{
				if ((this._C139_KoeficientPreDMJ_IST != value))
				{
					this._C139_KoeficientPreDMJ_IST = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C103_PLU", DbType="Int")]
		public System.Nullable<int> C103_PLU
		{
			get
			{
				return this._C103_PLU;
			}
			set
			{
				if ((this._C103_PLU != value))
				{
					this._C103_PLU = value;
				}
			}
		}
		
		/// <summary>
		/// C090_Neaktivny is a plain short like the other SmallInt columns. Nothing here filters on
		/// it, so callers decide how its values are read.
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
		
		/// <summary>
		/// C140_MJPreJC and C141_MJPreJCKoef sit side by side but are independent columns; nothing
		/// here converts a value by the factor.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C140_MJPreJC", DbType="VarChar(5)")]
		public string C140_MJPreJC
		{
			get
			{
				return this._C140_MJPreJC;
			}
			set
			{
				if ((this._C140_MJPreJC != value))
				{
					this._C140_MJPreJC = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C141_MJPreJCKoef", DbType="Float")]
		public System.Nullable<double> C141_MJPreJCKoef
		{
			get
			{
				return this._C141_MJPreJCKoef;
			}
			set
			{
				if ((this._C141_MJPreJCKoef != value))
				{
					this._C141_MJPreJCKoef = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C142_KoefRecFond", DbType="Float")]
		public System.Nullable<double> C142_KoefRecFond
		{
			get
			{
				return this._C142_KoefRecFond;
			}
			set
			{
				if ((this._C142_KoefRecFond != value))
				{
					this._C142_KoefRecFond = value;
				}
			}
		}
		
		/// <summary>
		/// Unlike C027_KodTovaru_IST, which is VarChar(10), this code column allows thirteen
		/// characters. The two are set independently.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C231_SyntetickyUcetNakl", DbType="VarChar(3)")]
		public string C231_SyntetickyUcetNakl
		{
			get
			{
				return this._C231_SyntetickyUcetNakl;
			}
			set
			{
				if ((this._C231_SyntetickyUcetNakl != value))
				{
					this._C231_SyntetickyUcetNakl = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C232_AnalytickyUcetNakl", DbType="VarChar(6)")]
		public string C232_AnalytickyUcetNakl
		{
			get
			{
				return this._C232_AnalytickyUcetNakl;
			}
			set
			{
				if ((this._C232_AnalytickyUcetNakl != value))
				{
					this._C232_AnalytickyUcetNakl = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C143_ObjemMJ", DbType="Float")]
		public System.Nullable<double> C143_ObjemMJ
		{
			get
			{
				return this._C143_ObjemMJ;
			}
			set
			{
				if ((this._C143_ObjemMJ != value))
				{
					this._C143_ObjemMJ = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C005_IDCislo", DbType="VarChar(16)")]
		public string C005_IDCislo
		{
			get
			{
				return this._C005_IDCislo;
			}
			set
			{
				if ((this._C005_IDCislo != value))
				{
					this._C005_IDCislo = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C007_PCPrechodu", DbType="SmallInt")]
		public System.Nullable<short> C007_PCPrechodu
		{
			get
			{
				return this._C007_PCPrechodu;
			}
			set
			{
				if ((this._C007_PCPrechodu != value))
				{
					this._C007_PCPrechodu = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C100_Nazov", DbType="VarChar(255)")]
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
		/// C102_EAN is kept as text up to twenty characters, so leading zeros in the value are
		/// preserved.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C102_EAN", DbType="VarChar(20)")]
		public string C102_EAN
		{
			get
			{
				return this._C102_EAN;
			}
			set
			{
				if ((this._C102_EAN != value))
				{
					this._C102_EAN = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C144_JeVPrepocteObj", DbType="SmallInt")]
		public System.Nullable<short> C144_JeVPrepocteObj
		{
			get
			{
				return this._C144_JeVPrepocteObj;
			}
			set
			{
				if ((this._C144_JeVPrepocteObj != value))
				{
					this._C144_JeVPrepocteObj = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C101_Nazov2", DbType="VarChar(255)")]
		public string C101_Nazov2
		{
			get
			{
				return this._C101_Nazov2;
			}
			set
			{
				if ((this._C101_Nazov2 != value))
				{
					this._C101_Nazov2 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C115_Volne", DbType="VarChar(255)")]
		public string C115_Volne
		{
			get
			{
				return this._C115_Volne;
			}
			set
			{
				if ((this._C115_Volne != value))
				{
					this._C115_Volne = value;
				}
			}
		}
		
		/// <summary>
		/// This is the second slot of the text that DateOfChange parses; a null here leaves that
		/// slot empty.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C151_DenZmeny", DbType="SmallInt")]
		public System.Nullable<short> C151_DenZmeny
		{
			get
			{
				return this._C151_DenZmeny;
			}
			set
			{
				if ((this._C151_DenZmeny != value))
				{
					this._C151_DenZmeny = value;
				}
			}
		}
		
		/// <summary>
		/// DateOfChange reads this value first, because it parses in month/day/year order.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C152_MesZmeny", DbType="SmallInt")]
		public System.Nullable<short> C152_MesZmeny
		{
			get
			{
				return this._C152_MesZmeny;
			}
			set
			{
				if ((this._C152_MesZmeny != value))
				{
					this._C152_MesZmeny = value;
				}
			}
		}
		
		/// <summary>
		/// DateOfChange reads this as the third slot. It is written into the text as the plain
		/// number, with no padding to four digits.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C153_RokZmeny", DbType="SmallInt")]
		public System.Nullable<short> C153_RokZmeny
		{
			get
			{
				return this._C153_RokZmeny;
			}
			set
			{
				if ((this._C153_RokZmeny != value))
				{
					this._C153_RokZmeny = value;
				}
			}
		}
		
		/// <summary>
		/// DateOfChange appends this text after a space, so it must be a time that DateTime.Parse
		/// reads under the invariant culture. A value such as 08:30:00 fits the eight characters
		/// allowed.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C154_CasZmeny", DbType="VarChar(8)")]
		public string C154_CasZmeny
		{
			get
			{
				return this._C154_CasZmeny;
			}
			set
			{
				if ((this._C154_CasZmeny != value))
				{
					this._C154_CasZmeny = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C155_DoEshopu", DbType="SmallInt")]
		public System.Nullable<short> C155_DoEshopu
		{
			get
			{
				return this._C155_DoEshopu;
			}
			set
			{
				if ((this._C155_DoEshopu != value))
				{
					this._C155_DoEshopu = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C156_DenEshop", DbType="SmallInt")]
		public System.Nullable<short> C156_DenEshop
		{
			get
			{
				return this._C156_DenEshop;
			}
			set
			{
				if ((this._C156_DenEshop != value))
				{
					this._C156_DenEshop = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C157_MesEshop", DbType="SmallInt")]
		public System.Nullable<short> C157_MesEshop
		{
			get
			{
				return this._C157_MesEshop;
			}
			set
			{
				if ((this._C157_MesEshop != value))
				{
					this._C157_MesEshop = value;
				}
			}
		}
		
		/// <summary>
		/// This follows the same split as C153_RokZmeny, but the e-shop day, month and year are
		/// never parsed together here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C158_RokEshop", DbType="SmallInt")]
		public System.Nullable<short> C158_RokEshop
		{
			get
			{
				return this._C158_RokEshop;
			}
			set
			{
				if ((this._C158_RokEshop != value))
				{
					this._C158_RokEshop = value;
				}
			}
		}
		
		/// <summary>
		/// This is the same eight-character time text as C154_CasZmeny, but no member here parses
		/// it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C159_CasEshop", DbType="VarChar(8)")]
		public string C159_CasEshop
		{
			get
			{
				return this._C159_CasEshop;
			}
			set
			{
				if ((this._C159_CasEshop != value))
				{
					this._C159_CasEshop = value;
				}
			}
		}
		
		/// <summary>
		/// This is the last mapped column. A new column follows the same three steps: a nullable
		/// field, a property with a ColumnAttribute naming that field as Storage, and the
		/// compare-then-assign setter.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C160_TypMakrokarty", DbType="SmallInt")]
		public System.Nullable<short> C160_TypMakrokarty
		{
			get
			{
				return this._C160_TypMakrokarty;
			}
			set
			{
				if ((this._C160_TypMakrokarty != value))
				{
					this._C160_TypMakrokarty = value;
				}
			}
		}
	}
}
namespace CyroRex.KrosOmegaClient.Models
{
    internal partial class T201_SkladovaKarta
    {
        /// <summary>
        /// This property is read-only and has no ColumnAttribute, so LINQ to SQL neither loads nor
        /// saves it and cannot translate it inside a query. It is recomputed on each read from the
        /// current C151 to C154 values.
        /// </summary>
        public System.DateTime DateOfChange
        {
            get
            {
                // Concatenation turns each short into its decimal text and a null into an empty
                // string. With month 12, day 5 and time 08:30:00 the text reads "12/5/<year>
                // 08:30:00", which InvariantCulture parses month first: the fifth of December, not
                // the twelfth of May. If the text cannot be read as a date, Parse throws
                // FormatException.
                var time = DateTime.Parse(this.C152_MesZmeny + "/" + this.C151_DenZmeny + "/" + this.C153_RokZmeny + " " + this.C154_CasZmeny, CultureInfo.InvariantCulture);
                // Parsing text without an offset gives Unspecified, and SpecifyKind only relabels
                // it as Local without changing the clock value. A later ToLocalTime then returns
                // it unchanged instead of treating it as UTC, and ToUniversalTime shifts it by the
                // offset of the machine running this code.
                time = DateTime.SpecifyKind(time, DateTimeKind.Local);

                return time;
            }
        }
    }
}
