using System;
using Newtonsoft.Json;
using WellaLio.Core.Data;

namespace WellaLio.API.DTOs
{
	/// <summary>
	/// A product's name and version.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class ProductIdDTO
	{
		public ProductIdDTO()
		{
		}

		public ProductIdDTO(ProductId productId)
		{
			if (productId == null)
				throw new ArgumentNullException(nameof(productId));

			Name = productId.Name;
			Version = productId.Version;
		}

		[JsonProperty]
		public string Name { get; set; }

		[JsonProperty]
		public string Version { get; set; }
	}

	/// <summary>
	/// This API's product id beside the register's product info (vendor, PPEKK, CHDU, SWID).
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class GarleLiaProductInfoDTO
	{
		public GarleLiaProductInfoDTO(ProductIdDTO api, GarleLiaProductInfo productInfo)
		{
			if (productInfo == null)
				throw new ArgumentNullException(nameof(productInfo));

			Api = api ?? throw new ArgumentNullException(nameof(api));
			VendorName = productInfo.VendorName;
			PPEKK = productInfo.PPEKK != null ? new ProductIdDTO(productInfo.PPEKK) : null;
			CHDU = productInfo.CHDU != null ? new ProductIdDTO(productInfo.CHDU) : null;
			SWID = productInfo.SWID?.ToString();
		}

		[JsonProperty]
		public ProductIdDTO Api { get; }

		[JsonProperty]
		public string VendorName { get; }

		[JsonProperty]
		public ProductIdDTO PPEKK { get; }

		[JsonProperty]
		public ProductIdDTO CHDU { get; }

		[JsonProperty]
		public string SWID { get; }
	}

	/// <summary>
	/// The connectivity monitor's last answer: whether the internet (the e-Kasa server) was
	/// reachable, and when that was checked.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class ConnectivityMonitorStatusDTO
	{
		public ConnectivityMonitorStatusDTO(InternetConnectionStateInfo state)
		{
			if (state == null)
				throw new ArgumentNullException(nameof(state));

			State = state.Value;
			RequestDate = state.RequestDate;
		}

		[JsonProperty]
		public InternetConnectionState State { get; }

		[JsonProperty]
		public DateTime RequestDate { get; }
	}
}
