using System;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
	/// <summary>
	/// Wire form of a ticket closing result; it implements ITicketCloseInfo so the model can be
	/// built straight from it.
	/// </summary>
	public sealed class TicketCloseInfoDto : ITicketCloseInfo
	{
		/// <summary>
		/// Gets closing timestamp.
		/// </summary>
		public DateTime CloseDate { get; set; }

		/// <summary>
		/// Gets the daily sales report number.
		/// </summary>
		public uint DailySalesReportNumber { get; set; }

		/// <summary>
		/// Gets ticket number.
		/// </summary>
		public uint Number { get; set; }

		/// <summary>
		/// Gets fiscal memory serial number.
		/// </summary>
		public string FiscalMemorySerialNumber { get; set; }

		/// <summary>
		/// Gets fiscal name.
		/// </summary>
		public string FiscalName { get; set; }

		/// <summary>
		/// Gets device name.
		/// </summary>
		public string DeviceName { get; set; }

		/// <summary>
		/// The DTO itself is handed to the TicketCloseInfo constructor as its ITicketCloseInfo
		/// source.
		/// </summary>
		public TicketCloseInfo ToModel()
		{
			return new TicketCloseInfo(this);
		}

		/// <summary>
		/// Throws on null; every field is copied one to one.
		/// </summary>
		public static TicketCloseInfoDto Create(TicketCloseInfo info)
		{
			if (info == null)
				throw new ArgumentNullException(nameof(info));

			return new TicketCloseInfoDto
			{
				CloseDate = info.CloseDate,
				DailySalesReportNumber = info.DailySalesReportNumber,
				Number = info.Number,
				FiscalMemorySerialNumber = info.FiscalMemorySerialNumber,
				FiscalName = info.FiscalName,
				DeviceName = info.DeviceName
			};
		}
	}
}
