/*
 * Converts the result of closing a ticket: optional GarleLia details, the daily sales report
 * number, the ticket number, and the fiscal memory serial, fiscal and device names. ToModel fills
 * a private ITicketCloseInfo implementation and passes it to the TicketCloseInfo constructor, so
 * the model is built from one interface object rather than many arguments. Create reads the same
 * values back and delegates the GarleLia part to TicketCloseInfoGarleLiaDto.
 */
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
    public sealed class TicketCloseInfoDto
    {
        private sealed class TicketCloseInfoGarleLiaData
        {
            public string TicketId { get; set; }

            public bool TicketIsOnline { get; set; }

            public TicketForm TicketForm { get; set; }

            public TicketFormOptions TicketFormOptions { get; set; }
        }

        /// <summary>
        /// Private carrier that implements ITicketCloseInfo so ToModel can pass all values to the
        /// TicketCloseInfo constructor as one object; ToModel is the only place it is created.
        /// </summary>
        private sealed class TicketCloseInfoData : ITicketCloseInfo
        {
            public TicketCloseInfoGarleLia GarleLia { get; set; }

            public uint DailySalesReportNumber { get; set; }

            public uint Number { get; set; }

            public string FiscalMemorySerialNumber { get; set; }

            public string FiscalName { get; set; }

            public string DeviceName { get; set; }
        }


        public TicketCloseInfoGarleLiaDto GarleLia { get; set; }

        /// <summary>
        /// The counters are unsigned, so they can't be negative, and an omitted value arrives here
        /// as 0 and passes to the model as 0.
        /// </summary>
        public uint DailySalesReportNumber { get; set; }


        public uint Number { get; set; }

        public string FiscalMemorySerialNumber { get; set; }

        public string FiscalName { get; set; }

        public string DeviceName { get; set; }


        public TicketCloseInfo ToModel()
        {
            // GarleLia details are optional and stay null when the DTO has none.
            var info = new TicketCloseInfoData()
            {
                GarleLia = GarleLia?.ToModel(),

                DailySalesReportNumber = DailySalesReportNumber,
                Number = Number,

                FiscalMemorySerialNumber = FiscalMemorySerialNumber,
                FiscalName = FiscalName,
                DeviceName = DeviceName
            };

            // The carrier is handed over as ITicketCloseInfo.
            return new TicketCloseInfo(info);
        }

        public static TicketCloseInfoDto Create(TicketCloseInfo info)
        {
            if (info is null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Returns null when the closed ticket has no GarleLia details.
            TicketCloseInfoGarleLiaDto garleLiaDto = TicketCloseInfoGarleLiaDto.Create(info.GarleLia);

            // Every number and name is copied one to one, so these values round-trip unchanged
            // through ToModel and Create.
            return new TicketCloseInfoDto()
            {
                GarleLia = garleLiaDto,

                DailySalesReportNumber = info.DailySalesReportNumber,
                Number = info.Number,

                FiscalMemorySerialNumber = info.FiscalMemorySerialNumber,
                FiscalName = info.FiscalName,
                DeviceName = info.DeviceName
            };
        }
    }
}
