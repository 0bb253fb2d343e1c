using System;
using WellaLio.Core.Data;

namespace WellaLio.Infrastructure.Storage.Core.Domain
{
	/// <summary>
	/// Identifikátor pamäte (hodnota objektu).
	/// </summary>
	public sealed class StorageId : IEquatable<StorageId>
	{
		/// <summary>
		/// Konštruktor identifikátora pamäte.
		/// </summary>
		/// <param name="memoryModel">Model pamäte.</param>
		/// <param name="serialNumber">Sériové číslo pamäte.</param>
		public StorageId( StorageModel memoryModel, string serialNumber )
		{
			// Whitespace-only serial numbers are rejected too. This check runs first, so if both
			// arguments are invalid, the serial number error is the one thrown.
			if ( string.IsNullOrWhiteSpace( serialNumber ) )
			{
				throw new ArgumentException( "Sériové číslo je prázdne.", nameof( serialNumber ) );
			}
			this.MemoryModel = memoryModel ?? throw new ArgumentNullException( nameof( memoryModel ) );
			this.SerialNumber = serialNumber;
		}
		/// <summary>
		/// Model pamäte.
		/// </summary>
		public StorageModel MemoryModel { get; }
		/// <summary>
		/// Sériové číslo pamäte.
		/// </summary>
		public string SerialNumber { get; }
		/// <summary>
		/// Hash kód hodnoty identifikátora pamäte.
		/// </summary>
		/// <returns>Hodnota definujúca hash kód pre identifikátor pamäte.</returns>
		public override int GetHashCode()
		{
			// The multiplications overflow by design, so unchecked makes them wrap instead of
			// throwing in a checked build.
			unchecked
			{
				// Both parts feed the hash, so ids that are equal always hash alike. The serial
				// number hash matches the ordinal comparison used in Equals. The string hash may
				// differ between runs, so don't store this value.
				return ( ( -2128831035 * 16777619 ) ^ this.MemoryModel.GetHashCode() ) * 16777619 ^ this.SerialNumber.GetHashCode();
			}
		}
		/// <summary>
		/// Pomocou tejto metódy je možné porovnať jeden objekt <see cref="StorageId"/> s druhým takým istým objektom.
		/// </summary>
		/// <param name="obj">Iný objekt pamäte na porovnanie.</param>
		/// <returns>V prípade, že jednotlivé objekty <see cref="StorageId"/> majú rovnaké vlastnosti, tak návratová hodnota bude <see langword="true"/>, inak <see langword="false"/>.</returns>
		public override bool Equals( object obj )
		{
			// Any object that isn't a StorageId, including null, becomes null here and compares
			// unequal.
			return this.Equals( obj as StorageId );
		}
		/// <summary>
		/// Pomocou tejto metódy je možné porovnať jeden objekt <see cref="StorageId"/> s druhým takým istým objektom.
		/// </summary>
		/// <param name="other">Iný objekt pamäte na porovnanie.</param>
		/// <returns>V prípade, že jednotlivé objekty <see cref="StorageId"/> majú rovnaké vlastnosti, tak návratová hodnota bude <see langword="true"/>, inak <see langword="false"/>.</returns>
		public bool Equals( StorageId other )
		{
			return StorageId.Equals( this, other );
		}
		/// <summary>
		/// Pomocou tejto metódy je možné porovnať jeden objekt <see cref="StorageId"/> s druhým takým istým objektom.
		/// </summary>
		/// <param name="first">Prvý objekt pamäte na porovnanie.</param>
		/// <param name="second">Druhý objekt pamäte na porovnanie.</param>
		/// <returns>V prípade, že jednotlivé objekty <see cref="StorageId"/> majú rovnaké vlastnosti, tak návratová hodnota bude <see langword="true"/>, inak <see langword="false"/>.</returns>
		public static bool Equals( StorageId first, StorageId second )
		{
			// ReferenceEquals is used rather than == because == calls back into this method and
			// would recurse. Two nulls count as equal.
			if ( object.ReferenceEquals( first, second ) )
			{
				return true;
			}
			else if ( object.ReferenceEquals( first, null ) || object.ReferenceEquals( second, null ) )
			{
				return false;
			}
			else
			{
				// The serial number comparison is ordinal and case-sensitive, so "ab12" and "AB12"
				// are different ids.
				return
					StorageModel.Equals( first.MemoryModel, second.MemoryModel ) &&
					string.Equals( first.SerialNumber, second.SerialNumber, StringComparison.Ordinal );
			}
		}
		/// <summary>
		/// Pomocou tejto operácie je možné porovnať jeden objekt <see cref="StorageId"/> s druhým takým istým objektom.
		/// </summary>
		/// <param name="first">Prvý objekt pamäte na porovnanie.</param>
		/// <param name="second">Druhý objekt pamäte na porovnanie.</param>
		/// <returns>V prípade, že jednotlivé objekty <see cref="StorageId"/> majú rovnaké vlastnosti, tak návratová hodnota bude <see langword="true"/>, inak <see langword="false"/>.</returns>
		public static bool operator ==( StorageId first, StorageId second )
		{
			return StorageId.Equals( first, second );
		}
		/// <summary>
		/// Pomocou tejto operácie je možné porovnať jeden objekt <see cref="StorageId"/> s druhým takým istým objektom.
		/// </summary>
		/// <param name="first">Prvý objekt pamäte na porovnanie.</param>
		/// <param name="second">Druhý objekt pamäte na porovnanie.</param>
		/// <returns>V prípade, že jednotlivé objekty <see cref="StorageId"/> majú rovnaké vlastnosti, tak návratová hodnota bude <see langword="true"/>, inak <see langword="false"/>.</returns>
		public static bool operator !=( StorageId first, StorageId second )
		{
			return !StorageId.Equals( first, second );
		}
	}
}
