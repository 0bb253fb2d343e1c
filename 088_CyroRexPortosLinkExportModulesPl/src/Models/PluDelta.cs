using System.Threading;
using System.Threading.Tasks;
using CyroRex.Math;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.Infrastructure.Models.Synchronization;

namespace CyroRex.Portos.Link.ExportModules.Plus.Csv.Models
{
	/// <summary>
	/// A product of the CSV file against the server's copy, with the stock quantity change the row
	/// asks for.
	/// </summary>
	class PluDelta : Delta<Plu>
	{
		public PluDelta (Plu originalInstance, Plu newInstance, bool isModelChanged, Quantity? stockQuantityDelta)
			: base (originalInstance, newInstance, isModelChanged)
		{
			StockQuantityDelta = stockQuantityDelta;
		}

		public Quantity? StockQuantityDelta { get; }

		public async Task ApplyAsync (PluApiClient api, CancellationToken cancellationToken)
		{
			switch (State)
			{
				case DeltaState.Creation:
					await api.Create (PluDto.Create (NewInstance), cancellationToken).ConfigureAwait (false);
					break;
				case DeltaState.Update:
					await api.Update (NewInstance.Id, PluDto.Create (NewInstance), cancellationToken).ConfigureAwait (false);
					break;
			}
		}
	}
}
