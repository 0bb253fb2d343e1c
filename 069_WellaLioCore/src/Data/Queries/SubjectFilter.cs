namespace WellaLio.Core.Data.Queries
{
    public sealed class SubjectFilter
    {
        /// <summary>
        /// Both fields stay at their defaults until set, so an unset filter applies no explicit
        /// range or code.
        /// </summary>
        private DateTimeOffsetRange m_date;
        private ORPCode m_cashRegisterCode;

        /// <summary>
        /// Datum a čas (rozsah).
        /// </summary>
        /// <value>
        /// The date (range).
        /// </value>
        public DateTimeOffsetRange Date
        {
            get { return m_date; }
            set { m_date = value; }
        }

        /// <summary>
        /// Gets or sets kód formátu ORP_kód. 
        /// </summary>
        /// <value>
        /// The cash register code.
        /// </value>
        public ORPCode CashRegisterCode
        {
            get { return m_cashRegisterCode; }
            set { m_cashRegisterCode = value; }
        }
    }
}
