/*
 * Declares private nullable storage fields for the public T37_CenovaPonukaPolozka class, with no
 * mapping attributes or properties. Each field is visible only inside the class and starts null.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
namespace CyroRex.KrosOmegaClient.Models
{
	public partial class T37_CenovaPonukaPolozka
	{
		
		private System.Nullable<int> _C000_ID;
		
		private System.Nullable<short> _C002_Oznaceny;
		
		private System.Nullable<short> _C003_Zamknuty;
		
		private System.Nullable<int> _C011_IDKmen;
		
		private System.Nullable<int> _C012_IDRozpisMzdy;
		
		private System.Nullable<int> _C015_NAnalytikaID;
		
		/// <summary>
		/// Unlike the T201 date columns, this is a single nullable DateTime, so no text parsing is
		/// needed to read it as a date.
		/// </summary>
		private System.Nullable<System.DateTime> _C022_DatumPlatnosti;
		
		private System.Nullable<int> _C026_NZakazkaID;
		
		private System.Nullable<int> _C184_KalkulaciaID;
		
		private string _C023_CisloKarty;
		
		private System.Nullable<short> _C024_CisloPoradia;
		
		private string _C070_Popis;
		
		private string _C103_MernaJednotka;
		
		private System.Nullable<double> _C105_MnozstvoPlan;
		
		private System.Nullable<decimal> _C107_PlanPC;
		
		private System.Nullable<short> _C113_SadzbaDPH;
		
		/// <summary>
		/// The decimal fields hold values exactly in base ten, unlike double fields such as
		/// _C105_MnozstvoPlan.
		/// </summary>
		private System.Nullable<decimal> _C181_Z20PC;
		
		private System.Nullable<decimal> _C182_PlanCelkomPoDaniach;
		
		private System.Nullable<decimal> _C183_Z25PC;
		
		private string _C177_Kalkulacia;
		
		private System.Nullable<short> _C114_Vysporiadane;
		
		private System.Nullable<short> _C123_PriznakDHPolozke;
		
		private System.Nullable<int> _C142_IDElektronickeVymeny_;
		
		private string _C149_Zatriedenie;
		
		private string _C150_ZatriedenieDuplicita;
		
		private string _C187_DodavKarta;
	}
}
