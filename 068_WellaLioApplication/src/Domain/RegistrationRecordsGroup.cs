/*
 * Bundles a list of registration request records with an SWID and a cash register code. The
 * constructor rejects null for each of the three, and the properties are read-only afterward.
 */
using WellaLio.Core.Data;
using WellaLio.Core.Data.Records;
using System.Collections.Generic;
using System ;

namespace WellaLio.Application.Domain
{
    internal sealed class RegistrationRecordsGroup
    {
        public RegistrationRecordsGroup(SWID swid, ORPCode cashRegisterCode, IReadOnlyList<RegistrationRequestRecord> records)
        {
            this.SWID = swid ?? throw new ArgumentNullException(nameof(swid));
            this.CashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
            // The list is stored by reference without a copy, and an empty list is accepted.
            this.Records = records ?? throw new ArgumentNullException(nameof(records));
        }

        public SWID SWID { get; }
        public ORPCode CashRegisterCode { get; }
        public IReadOnlyList<RegistrationRequestRecord> Records { get; }
    }
}
