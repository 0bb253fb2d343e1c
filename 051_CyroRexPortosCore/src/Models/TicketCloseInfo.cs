namespace CyroRex.Portos.Core.Models
{
    using CyroRex.Data;

    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    /// <summary>Information for closed fiscal record. </summary>
    [DataContract(Name = "FiscalMemoryCloseInfo", Namespace = "")]
    public sealed class TicketCloseInfo : ITicketCloseInfo, IDeepCloneable<TicketCloseInfo>
    {
        /// <summary>
        /// Instances can only be created from an existing close info or a closed record, since this
        /// constructor is private and unused in this class.
        /// </summary>
        private TicketCloseInfo()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="TicketCloseInfo"/> class. </summary>
        /// <param name="info">The info.</param>
        public TicketCloseInfo(ITicketCloseInfo info)
        {
            if (info is null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // The GarleLia details are deep-cloned so the copy and its source never share one GarleLia
            // instance; a null GarleLia stays null.
            GarleLia = info.GarleLia?.DeepClone();
            Number = info.Number;
            DailySalesReportNumber = info.DailySalesReportNumber;
            DeviceName = info.DeviceName;
            FiscalName = info.FiscalName;
            FiscalMemorySerialNumber = info.FiscalMemorySerialNumber;
        }

        /// <summary>Initializes a new instance of the <see cref="TicketCloseInfo"/> class. </summary>
        /// <param name="closeInfo">The close info.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="fiscalName">Name of the fiscal.</param>
        public TicketCloseInfo(IFiscalClosedRecordInfo closeInfo, string deviceName, string fiscalName)
        {
            if (closeInfo is null)
            {
                throw new ArgumentNullException(nameof(closeInfo));
            }

            // The GarleLia details always come from the same closed record here, so this constructor
            // never leaves GarleLia null.
            GarleLia = new TicketCloseInfoGarleLia(closeInfo);
            // The cast is unchecked, so a negative record number wraps instead of throwing; for
            // example, -1 becomes 4294967295.
            Number = unchecked((uint)closeInfo.Number);
            DailySalesReportNumber = unchecked((uint)closeInfo.DailySalesReportNumber);
            DeviceName = deviceName;
            FiscalName = fiscalName;
            FiscalMemorySerialNumber = closeInfo.FiscalMemorySerialNumber;
        }
        
        /// <summary>Gets or sets the record type specific close information. </summary>
        [DataMember(EmitDefaultValue = true)]
        public TicketCloseInfoGarleLia? GarleLia { get; set; }

        /// <inheritdoc/>
        [DataMember(EmitDefaultValue = true)]
        public uint DailySalesReportNumber { get; }

        /// <inheritdoc/>
        [DataMember(EmitDefaultValue = true)]
        public uint Number { get; }

        /// <inheritdoc/>
        [DataMember(EmitDefaultValue = true)]
        public string FiscalMemorySerialNumber { get; }

        /// <inheritdoc/>
        [DataMember(EmitDefaultValue = true)]
        public string FiscalName { get; }

        /// <inheritdoc/>
        [DataMember(EmitDefaultValue = true)]
        public string DeviceName { get; }

        /// <inheritdoc/>
        public bool IsClosedIn(DailySalesReport dsr)
        {
            if (dsr is null)
            {
                throw new ArgumentNullException(nameof(dsr));
            }

            // Only fiscal name, report number and memory serial decide membership, while Number
            // and DeviceName are ignored. The same report number on another fiscal memory does not
            // count as closed in this report.
            return FiscalName == dsr.FiscalName
                && DailySalesReportNumber == dsr.Number
                && FiscalMemorySerialNumber == dsr.FiscalMemorySerialNumber;
        }

        /// <inheritdoc/>
        public TicketCloseInfo DeepClone()
            => new TicketCloseInfo(this);

        /// <inheritdoc/>
        public override bool Equals(object obj)
            => Equals(obj as TicketCloseInfo);

        /// <inheritdoc/>
        public bool Equals(TicketCloseInfo other)
            => Equals(this, other);

        /// <summary>Determines whether the specified <see cref="TicketCloseInfo" /> is equal to the current <see cref="TicketCloseInfo" />.</summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        public static bool Equals(TicketCloseInfo first, TicketCloseInfo second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first is null || second is null)
            {
                return false;
            }

            // This uses the static GarleLia comparison, so two null GarleLia values count as equal.
            return TicketCloseInfoGarleLia.Equals(first.GarleLia, second.GarleLia)
                && first.DailySalesReportNumber == second.DailySalesReportNumber
                && first.Number == second.Number
                && first.FiscalMemorySerialNumber == second.FiscalMemorySerialNumber
                && first.FiscalName == second.FiscalName
                && first.DeviceName == second.DeviceName;
        }

        /// <summary>Implements the operator ==.</summary>
        /// <param name="first">The first.</param>
        /// <param name="other">The other.</param>
        public static bool operator ==(TicketCloseInfo first, TicketCloseInfo other)
            => Equals(first, other);

        /// <summary>Implements the operator !=.</summary>
        /// <param name="first">The first.</param>
        /// <param name="other">The other.</param>
        public static bool operator !=(TicketCloseInfo first, TicketCloseInfo other)
            => !Equals(first, other);

        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Design", "CA1065:Do not raise exceptions in unexpected locations", Justification = "Standard.")]
        public override int GetHashCode()
        {
            // FNV-style combination: start at 2166136261 (read as an int this is -2128831035),
            // then XOR in each field hash and multiply by the prime, letting overflow wrap.
            const int FnvPrime = 16777619;
            int hash = unchecked(((((((unchecked((int)2166136261) * FnvPrime) ^ GarleLia.GetHashCode()) * FnvPrime)
                ^ DailySalesReportNumber.GetHashCode()) * FnvPrime)
                ^ Number.GetHashCode()) * FnvPrime);
            hash = unchecked(((hash ^ FiscalMemorySerialNumber?.GetHashCode()) ?? 0) * FnvPrime);
            hash = unchecked(((hash ^ FiscalName?.GetHashCode()) ?? 0) * FnvPrime);
            return (hash ^ DeviceName?.GetHashCode()) ?? 0;
        }

        /// <summary>
        /// The untyped clone forwards to the typed DeepClone, so both return the same kind of copy.
        /// </summary>
        object IDeepCloneable.DeepClone()
            => DeepClone();
    }
}
