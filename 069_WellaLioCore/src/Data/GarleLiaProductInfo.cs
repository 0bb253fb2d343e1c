/*
 * Holds the vendor name and the two product IDs, all required, and derives a SWID from them on
 * construction. The SWID can be replaced later through its setter.
 */
using App.Text;
using System;

namespace WellaLio.Core.Data {
	public sealed class GarleLiaProductInfo {
		private readonly string _vendorName;
		private readonly ProductId _ppekk;
		private readonly ProductId _chdu;
		private SWID _swid;

		public GarleLiaProductInfo(string vendorName, ProductId ppekk, ProductId chdu) {
			if (String.IsNullOrEmpty(vendorName))
				throw new ArgumentNullException(nameof(vendorName), StringTable.GetString093());

			_vendorName = vendorName;
			_ppekk = ppekk ?? throw new ArgumentNullException(nameof(ppekk));
			_chdu = chdu ?? throw new ArgumentNullException(nameof(chdu));

			// Runs last so that SWID.Create sees the vendor name and both product IDs already set.
			SWID = SWID.Create(this);
		}


		#region Propreties

		public string VendorName {
			get { return _vendorName; }
		}
		public ProductId PPEKK {
			get { return _ppekk; }
		}
		public ProductId CHDU {
			get { return _chdu; }
		}
		public SWID SWID {
			get { return _swid; }
			set { _swid = value; }
		}
		#endregion
	}
}
