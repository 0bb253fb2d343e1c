/*
 * Declares private nullable storage fields for the public T37_CenovaPonukaZ class: integer IDs,
 * short values, two DateTime values and many strings. Nothing here adds mapping attributes,
 * properties or a constructor. Each field is visible only inside the class and starts null,
 * whether it is a value type or a string.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;

namespace CyroRex.KrosOmegaClient.Models
{
	public partial class T37_CenovaPonukaZ
	{
		
		private System.Nullable<int> _C000_ID;
		
		private System.Nullable<short> _C002_Oznaceny;
		
		private System.Nullable<short> _C003_Zamknuty;
		
		private System.Nullable<int> _C013_IDKmen;
		
		private System.Nullable<int> _C010_IDFirma;
		
		private System.Nullable<int> _C017_IDSkupinaCinnosti;
		
		private System.Nullable<int> _C020_NAnalytikaID;
		
		/// <summary>
		/// _C024_DatumPlatnosti and _C031_DatumPosledneKopie are stored as nullable DateTime, so no
		/// separate day, month and year parts need combining.
		/// </summary>
		private System.Nullable<System.DateTime> _C024_DatumPlatnosti;
		
		private System.Nullable<int> _C029_IDClenDPH;
		
		private System.Nullable<int> _C030_IDZakazka;
		
		private System.Nullable<System.DateTime> _C031_DatumPosledneKopie;
		
		private System.Nullable<int> _C037_IDBalenia;
		
		private System.Nullable<int> _C144_KalkulaciaID;
		
		/// <summary>
		/// String fields carry no length limit at this level, and null and empty text are separate
		/// states.
		/// </summary>
		private string _C032_KodFirmy;
		
		private string _C033_Via;
		
		private string _C034_ICO;
		
		private string _C035_DIC;
		
		private string _C036_ICDPH;
		
		private System.Nullable<short> _C041_AkoDodavatel;
		
		private string _C070_NazovFirmy;
		
		private string _C071_Adresat;
		
		private string _C072_NazovUlice;
		
		private string _C073_Mesto;
		
		private string _C074_PSC;
		
		private string _C075_Stat;
		
		private string _C076_KodCPZak;
		
		private string _C077_TelCislo;
		
		private string _C078_FaxCislo;
		
		private string _C080_NazovPonuky;
		
		private string _C130_TextCP;
		
		private string _C134_DodaciaAdresa;
		
		private string _C135_Predmet;
		
		private string _C183_PredmetCZ;
		
		private string _C167_Nazov;
		
		private string _C195_Kraj;
		
		private string _C214_NazovSablony;
		
		private string _C027_CisloCP;
		
		private string _C066_CisloObjednavky;
		
		private string _C068_ICZ;
		
		private string _C105_SposobUhradySK;
		
		private string _C107_SposobUhradyCZ;
		
		private string _C110_ClenDPH;
		
		private string _C113_PuvodnaCP;
		
		private System.Nullable<short> _C129_ZatriedenePodlaCena;
		
		private string _C131_MegaProjektRegistracneCislo;
		
		private System.Nullable<short> _C141_FormaRegistracie;
		
		private System.Nullable<int> _C159_MegaProjektID;
		
		private System.Nullable<short> _C160_FormaRegistracie2;
		
		/// <summary>
		/// This field is a short, while the neighbouring _C212_OdberatelID is an int, so the two
		/// cannot hold the same range of values.
		/// </summary>
		private System.Nullable<short> _C211_NastavenaAdresa_OdberatelaID;
		
		private System.Nullable<int> _C212_OdberatelID;
	}
}
