#pragma warning disable 1591

namespace CyroRex.KrosOmegaClient.Models
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="x_391907500")]
	internal class DataClasses1DataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		public DataClasses1DataContext() : 
				base(global::CyroRex.KrosOmegaClient.Properties.Settings.Default.x_391907500ConnectionString, mappingSource)
		{
		}
		
		public DataClasses1DataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public DataClasses1DataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public DataClasses1DataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public DataClasses1DataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}

        internal System.Data.Linq.Table<T200_Sklad> T200_Sklads
        {
            get
            {
                return this.GetTable<T200_Sklad>();
            }
        }

        internal System.Data.Linq.Table<T201_SkladovaKarta> T201_SkladovaKartas
        {
            get
            {
                return this.GetTable<T201_SkladovaKarta>();
            }
        }

        internal System.Data.Linq.Table<T210_PVP> T210_PVPs
        {
            get
            {
                return this.GetTable<T210_PVP>();
            }
        }
        internal System.Data.Linq.Table<T202_PredajneCeny> T202_PredajneCenies
        {
            get
            {
                return this.GetTable<T202_PredajneCeny>();
            }
        }
        internal System.Data.Linq.Table<T204_KartaDodavatel> T204_KartaDodavatels
        {
            get
            {
                return this.GetTable<T204_KartaDodavatel>();
            }
        }
        internal System.Data.Linq.Table<T038_MerneJednotky_Odvodene> T038_MerneJednotky_Odvodenes
        {
            get
            {
                return this.GetTable<T038_MerneJednotky_Odvodene>();
            }
        }
        internal System.Data.Linq.Table<T211_Pohyby> T211_Pohybies
        {
            get
            {
                return this.GetTable<T211_Pohyby>();
            }
        }
        internal System.Data.Linq.Table<T011_Outline> T011_Outlines
        {
            get
            {
                return this.GetTable<T011_Outline>();
            }
        }
        internal System.Data.Linq.Table<T105_Pracovnici> T105_Pracovnicis
        {
            get
            {
                return this.GetTable<T105_Pracovnici>();
            }
        }
    }

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.T200_Sklad")]
	internal class T200_Sklad
	{
		
		private System.Nullable<int> _C000_ID;
		
		private System.Nullable<short> _C002_Oznaceny;
		
		private System.Nullable<short> _C003_Zamknuty;
		
		private System.Nullable<int> _C020_PoradoveCislo;
		
		private string _C047_Ulica;
		
		private string _C048_PSC;
		
		private string _C049_Mesto;
		
		private string _C097_Poznamka;
		
		private string _C100_Nazov;
		
		private System.Nullable<short> _C101_SkladovaCena;
		
		private string _C108_Jednotka;
		
		private System.Nullable<short> _C109_SadzbaDPH;
		
		private System.Nullable<float> _C110_DovoznaPrirazka;
		
		private System.Nullable<float> _C111_Clo;
		
		private System.Nullable<short> _C112_ZarucnaDoba;
		
		private System.Nullable<short> _C113_ZarucnaDobaTyp;
		
		private string _C021_Kod;
		
		private string _C225_SyntetickyUcet;
		
		private string _C226_AnalytickyUcet;
		
		private string _C227_SyntetickyUcetFakt;
		
		private string _C228_AnalytickyUcetFakt;
		
		private System.Nullable<short> _C120_TypKarty;
		
		private string _C229_SyntetickyUcetObst;
		
		private string _C230_AnalytickyUcetObst;
		
		private string _C010_IDRegion;
		
		private System.Nullable<short> _C121_PodTypPrijem;
		
		private System.Nullable<short> _C122_PodTypVydaj;
		
		private string _C231_SyntetickyUcetNakl;
		
		private string _C232_AnalytickyUcetNakl;
		
		private string _C011_IDRegionUrcenia;
		
		private System.Nullable<short> _C235_TypSkladu;
		
		private System.Nullable<short> _C236_SposobUctovania;
		
		private System.Nullable<short> _C123_PrijemZahranicie;
		
		public T200_Sklad()
		{
		}
		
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C047_Ulica", DbType="VarChar(40)")]
		public string C047_Ulica
		{
			get
			{
				return this._C047_Ulica;
			}
			set
			{
				if ((this._C047_Ulica != value))
				{
					this._C047_Ulica = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C048_PSC", DbType="VarChar(6)")]
		public string C048_PSC
		{
			get
			{
				return this._C048_PSC;
			}
			set
			{
				if ((this._C048_PSC != value))
				{
					this._C048_PSC = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C049_Mesto", DbType="VarChar(40)")]
		public string C049_Mesto
		{
			get
			{
				return this._C049_Mesto;
			}
			set
			{
				if ((this._C049_Mesto != value))
				{
					this._C049_Mesto = value;
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_C097_Poznamka", DbType = "Text", UpdateCheck = UpdateCheck.Never)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C101_SkladovaCena", DbType="SmallInt")]
		public System.Nullable<short> C101_SkladovaCena
		{
			get
			{
				return this._C101_SkladovaCena;
			}
			set
			{
				if ((this._C101_SkladovaCena != value))
				{
					this._C101_SkladovaCena = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C108_Jednotka", DbType="VarChar(5)")]
		public string C108_Jednotka
		{
			get
			{
				return this._C108_Jednotka;
			}
			set
			{
				if ((this._C108_Jednotka != value))
				{
					this._C108_Jednotka = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C109_SadzbaDPH", DbType="SmallInt")]
		public System.Nullable<short> C109_SadzbaDPH
		{
			get
			{
				return this._C109_SadzbaDPH;
			}
			set
			{
				if ((this._C109_SadzbaDPH != value))
				{
					this._C109_SadzbaDPH = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C110_DovoznaPrirazka", DbType="Real")]
		public System.Nullable<float> C110_DovoznaPrirazka
		{
			get
			{
				return this._C110_DovoznaPrirazka;
			}
			set
			{
				if ((this._C110_DovoznaPrirazka != value))
				{
					this._C110_DovoznaPrirazka = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C111_Clo", DbType="Real")]
		public System.Nullable<float> C111_Clo
		{
			get
			{
				return this._C111_Clo;
			}
			set
			{
				if ((this._C111_Clo != value))
				{
					this._C111_Clo = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C112_ZarucnaDoba", DbType="SmallInt")]
		public System.Nullable<short> C112_ZarucnaDoba
		{
			get
			{
				return this._C112_ZarucnaDoba;
			}
			set
			{
				if ((this._C112_ZarucnaDoba != value))
				{
					this._C112_ZarucnaDoba = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C113_ZarucnaDobaTyp", DbType="SmallInt")]
		public System.Nullable<short> C113_ZarucnaDobaTyp
		{
			get
			{
				return this._C113_ZarucnaDobaTyp;
			}
			set
			{
				if ((this._C113_ZarucnaDobaTyp != value))
				{
					this._C113_ZarucnaDobaTyp = value;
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C010_IDRegion", DbType="VarChar(1)")]
		public string C010_IDRegion
		{
			get
			{
				return this._C010_IDRegion;
			}
			set
			{
				if ((this._C010_IDRegion != value))
				{
					this._C010_IDRegion = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C121_PodTypPrijem", DbType="SmallInt")]
		public System.Nullable<short> C121_PodTypPrijem
		{
			get
			{
				return this._C121_PodTypPrijem;
			}
			set
			{
				if ((this._C121_PodTypPrijem != value))
				{
					this._C121_PodTypPrijem = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C122_PodTypVydaj", DbType="SmallInt")]
		public System.Nullable<short> C122_PodTypVydaj
		{
			get
			{
				return this._C122_PodTypVydaj;
			}
			set
			{
				if ((this._C122_PodTypVydaj != value))
				{
					this._C122_PodTypVydaj = value;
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C011_IDRegionUrcenia", DbType="VarChar(1)")]
		public string C011_IDRegionUrcenia
		{
			get
			{
				return this._C011_IDRegionUrcenia;
			}
			set
			{
				if ((this._C011_IDRegionUrcenia != value))
				{
					this._C011_IDRegionUrcenia = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C235_TypSkladu", DbType="SmallInt")]
		public System.Nullable<short> C235_TypSkladu
		{
			get
			{
				return this._C235_TypSkladu;
			}
			set
			{
				if ((this._C235_TypSkladu != value))
				{
					this._C235_TypSkladu = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C236_SposobUctovania", DbType="SmallInt")]
		public System.Nullable<short> C236_SposobUctovania
		{
			get
			{
				return this._C236_SposobUctovania;
			}
			set
			{
				if ((this._C236_SposobUctovania != value))
				{
					this._C236_SposobUctovania = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_C123_PrijemZahranicie", DbType="SmallInt")]
		public System.Nullable<short> C123_PrijemZahranicie
		{
			get
			{
				return this._C123_PrijemZahranicie;
			}
			set
			{
				if ((this._C123_PrijemZahranicie != value))
				{
					this._C123_PrijemZahranicie = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
