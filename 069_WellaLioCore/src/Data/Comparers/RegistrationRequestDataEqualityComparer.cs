/*
 * Compares registration requests by their payload data rather than by identity, so two separate
 * receipt or location requests carrying equal Data count as equal and hash alike. The public
 * Equals and GetHashCode check the runtime type and pass each request to a private overload for
 * its kind, which compares or hashes the Data property. Instance offers a shared comparer, though
 * the public constructor allows new ones as well, and the class keeps no state.
 */
using System;
using System.Collections.Generic;
using App.Text;

namespace WellaLio.Core.Data.Comparers
{
    public sealed class RegistrationRequestDataEqualityComparer : IEqualityComparer<RegistrationRequest>
    {
        public static RegistrationRequestDataEqualityComparer Instance { get; } = new RegistrationRequestDataEqualityComparer();

        /// <summary>Creates a default instance of <see cref="RegistrationRequestDataEqualityComparer"/>.</summary>
        public RegistrationRequestDataEqualityComparer()
        {
        }


        public bool Equals(RegistrationRequest x, RegistrationRequest y)
        {
            // This also makes two null requests equal.
            if(ReferenceEquals(x, y))
            {
                return true;
            }

            // Requests of different runtime types, or a null on one side, are unequal even if
            // their Data match.
            if(x != null && y != null && x.GetType() == y.GetType())
            {
                if(x is ReceiptRegistrationRequest xr && y is ReceiptRegistrationRequest yr)
                {
                    // Overload resolution picks the private ReceiptRegistrationRequest overload
                    // here rather than this method, so the call does not recurse.
                    return Equals(xr, yr);
                }

                if(x is LocationRegistrationRequest xl && y is LocationRegistrationRequest yl)
                {
                    return Equals(xl, yl);
                }

                // A request of neither kind gives false here, while GetHashCode throws
                // ArgumentException for the same request.
                return false;
            }

            return false;
        }

        public int GetHashCode(RegistrationRequest obj)
        {
            if(obj == null)
            {
                return 0;
            }

            if(obj is ReceiptRegistrationRequest receipt)
            {
                return GetHashCode(receipt);
            }

            if(obj is LocationRegistrationRequest location)
            {
                return GetHashCode(location);
            }

            throw new ArgumentException(StringTable.GetString214(), StringTable.GetString135());
        }


        private bool Equals(ReceiptRegistrationRequest x, ReceiptRegistrationRequest y)
        {
            if(ReferenceEquals(x, y))
            {
                return true;
            }

            // For example, two distinct receipt requests whose Data are equal under
            // ReceiptRegistrationRequestReceipt.Equals compare equal, and a null on just one side
            // gives false.
            return x != null && y != null && ReceiptRegistrationRequestReceipt.Equals(x.Data, y.Data);
        }

        private bool Equals(LocationRegistrationRequest x, LocationRegistrationRequest y)
        {
            if(ReferenceEquals(x, y))
            {
                return true;
            }

            return x != null && y != null && LocationRegistrationRequestLocation.Equals(x.Data, y.Data);
        }



        private int GetHashCode(ReceiptRegistrationRequest obj)
        {
            // This hashes only Data, matching what Equals compares, and a null request or null
            // Data both give 0.
            return obj?.Data?.GetHashCode() ?? 0;
        }

        private int GetHashCode(LocationRegistrationRequest obj)
        {
            return obj?.Data?.GetHashCode() ?? 0;
        }
    }
}
