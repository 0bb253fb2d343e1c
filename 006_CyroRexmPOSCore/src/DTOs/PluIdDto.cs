/*
 * Carries a PLU identity, a code plus a stock name, between PluId and a DTO. DeepClone builds a
 * new DTO from the two values, which is a complete copy because one is an int and the other an
 * immutable string.
 */
using CyroRex.Data;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class PluIdDto : IDeepCloneable<PluIdDto>
    {
        public int Code { get; set; }

        public string StockName { get; set; }

        public PluId ToModel()
        {
            return new PluId(Code, StockName);
        }

        public static PluIdDto Create(PluId pluId)
        {
            return new PluIdDto { Code = pluId.Code, StockName = pluId.StockName };
        }

        public PluIdDto DeepClone()
        {
            return new PluIdDto { Code = Code, StockName = StockName };
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
