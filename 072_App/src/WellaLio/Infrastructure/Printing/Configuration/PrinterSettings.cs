namespace WellaLio.Infrastructure.Printing.Configuration
{
	/// <summary>
	/// Barcode printing stays off unless enabled, since bool fields start false.
	/// </summary>
	public abstract class PrinterSettings
	{
		private bool _printReceiptIdBarcode;

		/// <summary>
		/// Defines whether receipt identification barcode should be printed.
		/// </summary>
		public bool PrintReceiptIdBarcode
		{
			get { return _printReceiptIdBarcode; }
			set { _printReceiptIdBarcode = value; }
		}

		protected PrinterSettings()
		{
		}
	}
}
