/*
 * Orders QR payment sessions by their payment's creation time, earliest first, with null sessions
 * placed before all non-null ones.
 */
using DeviceDiscovery;
using System.Collections.Generic;

namespace VatRates
{
    internal class PaymentComparer : IComparer<QrPaymentSession>
    {
        public int Compare(QrPaymentSession x, QrPaymentSession y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            // Sessions with equal CreatedAt compare as 0.
            return x.Payment.CreatedAt.CompareTo(y.Payment.CreatedAt);
        }
    }
}
