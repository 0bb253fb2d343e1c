using System;
using System.Collections.Generic;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Plus.Csv.Services
{
	/// <summary>
	/// Hands out product codes not yet used in a stock: one more than the highest code known for
	/// that stock, counting the codes it has already handed out.
	/// </summary>
	class PluCodeProvider : IPluCodeProvider
	{
		readonly Dictionary<string, int> lastCodes = new Dictionary<string, int> ();

		public void SetData (IEnumerable<Plu> plus)
		{
			foreach (var plu in plus)
				Register (plu.StockName, plu.Code);
		}

		public void SetData (IEnumerable<PluId> pluIds)
		{
			foreach (var pluId in pluIds)
				Register (pluId.StockName, pluId.Code);
		}

		public int GetCodeForStock (string stockName)
		{
			if (stockName is null)
				throw new ArgumentNullException (nameof (stockName));

			lastCodes.TryGetValue (stockName, out var code);
			lastCodes[stockName] = ++code;
			return code;
		}

		void Register (string stockName, int code)
		{
			if (stockName is null)
				return;
			if (!lastCodes.TryGetValue (stockName, out var lastCode) || lastCode < code)
				lastCodes[stockName] = code;
		}
	}
}
