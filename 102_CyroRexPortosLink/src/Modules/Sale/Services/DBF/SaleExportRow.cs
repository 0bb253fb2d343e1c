namespace CyroRex.Portos.Link.Modules.Sale.Services.DBF
{
	using System;
	using CyroRex.DBF.Attributes;

	/// <summary>
	/// Row in SMSHOP export file.
	/// </summary>
	internal sealed class SaleExportRow
	{
		/// <summary>
		/// Every new row starts with KOD set to 'u'; all other columns keep their type defaults
		/// until the exporter fills them.
		/// </summary>
		public SaleExportRow()
		{
			// Must stay a single character, since KOD is mapped as a one-character column.
			this.KOD = 'u';
		}

		/// <summary>
		/// Kód dokladu. Pre neuzatvorený doklad použije USMSH, pre uzatvorený doklad použije na MSH .
		/// </summary>
		[CharColumn("KOD", true)]
		public char KOD { get; set; }

		/// <summary>
		/// Typ pohybu.
		/// </summary>
		[CharColumn("TYP", true)]
		public char TYP { get; set; }  // Typ pohybu

		/// <summary>
		/// PLU sklad.
		/// </summary>
		[StringColumn("SKL", 3, true)]
		public string SKL { get; set; }

		/// <summary>
		/// PLU kód. Pre predaj použije CIS a pre prijem a výdaj ingrediencií použije OZN.
		/// </summary>
		[StringColumn("OZN", 13, true)]
		public string OZN { get; set; }

		/// <summary>
		/// Názov tovaru pozície dokladu.
		/// </summary>
		[StringColumn("NAZ", 20, true)]
		public string NAZ { get; set; }

		/// <summary>
		/// Merná jednotka pozície dokladu.
		/// </summary>
		[StringColumn("JED", 3, true)]
		public string JED { get; set; }

		/// <summary>
		/// Množstvo v pozícii.
		/// </summary>
		[NumericColumn("MNO", 15, 4, true)]
		public double MNO { get; set; }

		/// <summary>
		/// Konečná jednotková cena pozície dokladu bez DPH. 		
		/// </summary>
		[NumericColumn("RES", 14, 2, true)]
		public double RES { get; set; }

		/// <summary>
		/// Cena za jednotku základnej mernej jednotky bez DPH.
		/// </summary>
		[NumericColumn("SKS", 14, 2, true)]
		public double SKS { get; set; }

		/// <summary>
		/// Sadzba DPH v percentách nastavená pre tovar.
		/// </summary>
		[IntegerColumn("DPH", 2, true)]
		public int DPH { get; set; }  // Sadzba DPH v %

		/// <summary>
		/// Typ tovaru. Predajný tovar nastaví 1 a ingrediencia nastaví 2.
		/// </summary>
		[IntegerColumn("DPH_T", 1, true)]
		public int DPH_T { get; set; }

		/// <summary>
		/// Suma DPH.
		/// </summary>
		[NumericColumn("DAN", 14, 2, true)]
		public double DAN { get; set; }

		/// <summary>
		/// Zľava.
		/// </summary>
		[NumericColumn("ZLAVA", 14, 2, true)]
		public double ZLAVA { get; set; }

		/// <summary>
		/// Percento zľavy na pozícii. Je naplnené percentami zľavy celého dokladu (vyplnené LOC zľavou alebo subjektom z globálnej konfigurácie).
		/// </summary>
		[NumericColumn("ZLAVA_P", 14, 2, true)]
		public double ZLAVA_P { get; set; }

		/// <summary>
		/// Číslo dokladu.
		/// </summary>
		[StringColumn("DOK", 8, true)]
		public string DOK { get; set; }

		/// <summary>
		/// Prevádzka.
		/// </summary>
		[StringColumn("PRA", 3, true)]
		public string PRA { get; set; }

		/// <summary>
		/// Terminál predajne na ktorom bol doklad vytvorený.
		/// </summary>
		[StringColumn("TER", 2, true)]
		public string TER { get; set; }

		/// <summary>
		/// Ak je hodnota nastavená na true program pracuje s dokladom. Hodnotu nastavuje iba systém.
		/// </summary>
		[LogicalColumn("ZAP", true)]
		public bool ZAP { get; set; }

		/// <summary>
		/// Dátum vytvorenia dokladu.
		/// </summary>
		[DateColumn("DEN", true)]
		public DateTime DEN { get; set; }

		/// <summary>
		/// Čas vytvorenia dokladu.
		/// </summary>
		[StringColumn("CAS", 5, true)]
		public string CAS { get; set; }

		/// <summary>
		/// Číslo zákazníka.
		/// </summary>
		[StringColumn("ZAK", 8, true)]
		public string ZAK { get; set; }

		/// <summary>
		/// Číslo skupiny tovaru.
		/// </summary>
		[StringColumn("GRU", 3, true)]
		public string GRU { get; set; }

		/// <summary>
		/// Faktúrovať - du faktúry.
		/// </summary>
		[LogicalColumn("FAKT", true)]
		public bool FAKT { get; set; }

		/// <summary>
		/// Číslo fiškálnej pokladne.
		/// </summary>
		[StringColumn("FNO", 7, true)]
		public string FNO { get; set; }

		/// <summary>
		/// Priznak uzatvoreného dokladu pri OBJ, VYD, PRI, PRE pohyboch.
		/// </summary>
		[LogicalColumn("UZAV", true)]
		public bool UZAV { get; set; }

		/// <summary>
		/// SIG kód.
		/// </summary>
		[StringColumn("SIG", 14, true)]
		public string SIG { get; set; }

		/// <summary>
		/// Výška výslužky pri predajoch.
		/// </summary>
		[NumericColumn("REB", 15, 3, true)]
		public double REB { get; set; }

		/// <summary>
		/// Uživateľské číslo dokladu.
		/// </summary>
		[StringColumn("DUC", 5, true)]
		public string DUC { get; set; }

		/// <summary>
		/// Číslo stola pri stolovom predaji.
		/// </summary>
		[StringColumn("STOL", 12, true)]
		public string STOL { get; set; }

		/// <summary>
		/// Status
		/// </summary>
		[StringColumn("STA", 1, false)]
		public string STA { get; set; }
	}
}
