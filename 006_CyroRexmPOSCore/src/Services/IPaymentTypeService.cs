using AutoMapper;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Services {
    /// <summary>
    /// Declares user-scoped access to PaymentType records. Unlike the name-keyed services beside
    /// it, lookup and delete use a byte number. It offers the same three listing forms (IQueryable,
    /// array and IQueryResult from a PaymentTypeQuery), plain and filtered counts as long, and
    /// create and upsert of a whole PaymentType. Every member takes the PortosPrincipal first.
    /// </summary>
    public interface IPaymentTypeService {
        System.Linq.IQueryable<CyroRex.mPOS.Core.Models.PaymentType> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.PaymentType[]> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.Data.Querying.IQueryResult<CyroRex.mPOS.Core.Models.PaymentType>> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, CyroRex.mPOS.Core.Models.Queries.PaymentTypeQuery query, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, PaymentTypeQueryFilter filter, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// The byte key allows only the 256 values 0 to 255. An int variable cast with (byte) in an
        /// unchecked context wraps, so 300 arrives here as 44 and could name a different payment
        /// type.
        /// </summary>
        System.Threading.Tasks.Task<PaymentType> GetByNumber(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, byte paymentTypeNumber, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<PaymentType> Create(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, PaymentType paymentType, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<PaymentType> UpdateOrCreate(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, PaymentType paymentType, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// Deletion uses the same byte number as GetByNumber, and the out-of-range wrapping
        /// described for lookup applies here as well.
        /// </summary>
        System.Threading.Tasks.Task<PaymentType> DeleteByNumber(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, byte paymentTypeNumber, System.Threading.CancellationToken cancellationToken);
    }
}
