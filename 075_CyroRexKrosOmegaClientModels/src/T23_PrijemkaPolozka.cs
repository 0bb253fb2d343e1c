/*
 * Declares private nullable storage fields for the public T23_PrijemkaPolozka class, from _C000_ID
 * to _C167_DodavKarta. No mapping attributes, properties or constructor are declared here, so the
 * fields are reachable only inside this class and stay null until its own code sets them.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;

namespace CyroRex.KrosOmegaClient.Models
{
	public partial class T23_PrijemkaPolozka
	{
		
		private System.Nullable<int> _C000_ID;
		
		private System.Nullable<short> _C002_Oznaceny;
		
		private System.Nullable<short> _C003_Zamknuty;
		
		private System.Nullable<int> _C011_IDKmen;
		
		private string _C031_ManDostava;
		
		private System.Nullable<int> _C012_IDRozpisMzdy;
		
		private System.Nullable<int> _C014_IDPrijemka;
		
		private System.Nullable<short> _C016_PomocnyPriznak;
		
		private string _C021_CisloKarty;
		
		private System.Nullable<short> _C022_CisloPoradia;
		
		private string _C067_Poznamka;
		
		private System.Nullable<double> _C079_PlanMnozstvo;
		
		private System.Nullable<double> _C081_CenaPlan;
		
		private System.Nullable<double> _C093_CelkomPlan;
		
		private System.Nullable<double> _C094_DPHPlan;
		
		/// <summary>
		/// decimal? is shorthand for System.Nullable&lt;decimal&gt;, the same type the neighbouring
		/// field uses.
		/// </summary>
		private decimal? _C095_PlanovanaPredajna;
		
		private System.Nullable<decimal> _C096_CelkomPredajna;
		
		private System.Nullable<int> _C097_ExportFlag;
		
		private System.Nullable<int> _C098_ExportCislo;
		
		private System.Nullable<short> _C099_OdpisSklad;
		
		private string _C103_KodEvidencia;
		
		private System.Nullable<short> _C123_PriznakDHPolozka;
		
		private System.Nullable<int> _C141_IDElektronVymeny;
		
		private System.Nullable<short> _C142_VysporiadaneNeskor;
		
		private string _C167_DodavKarta;
	}
}
