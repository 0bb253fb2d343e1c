/*
 * Gathers what a printout of registration requests needs: the print date, cash register code,
 * SWID, the filter used to select the requests, the requests themselves and the last location
 * registration.
 */
using System;
using System.Collections.Generic;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Extensions;

namespace WellaLio.Core.Printing
{
    public sealed class RequestsPrintContext
    {
        public RequestsPrintContext(DateTimeOffset printDate, LocationRegistrationRequest lastLocation,
            ORPCode cashRegisterCode, SWID swId, RegistrationFilter filter, IEnumerable<RegistrationRequest> requests)
        {
            PrintDate = printDate;
            // LastLocation is not checked and may be null, unlike the cash register code, SWID,
            // filter and requests.
            LastLocation = lastLocation;
            CashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
            SWID = swId ?? throw new ArgumentNullException(nameof(swId));
            Filter = filter ?? throw new ArgumentNullException(nameof(filter));
            if (requests == null)
            {
                throw new ArgumentNullException(nameof(requests));
            }

            // The requests are exposed only as an IReadOnlyList, built by the ToReadOnlyCollection
            // extension.
            Requests = requests.ToReadOnlyCollection();
        }

        public ORPCode CashRegisterCode { get; }
        public SWID SWID { get; }
        public DateTimeOffset PrintDate { get; }
        public LocationRegistrationRequest LastLocation { get; }
        public RegistrationFilter Filter { get; }
        public IReadOnlyList<RegistrationRequest> Requests { get; }
    }
}
