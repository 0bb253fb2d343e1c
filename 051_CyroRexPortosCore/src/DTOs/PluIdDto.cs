using CyroRex.Data;

namespace CyroRex.Portos.Core.DTOs
{
    /// <summary>
    /// Represents the combination of a Plu <see cref="Models.Plu.Code"/> with the <see cref="Models.Plu.StockName"/>
    /// </summary>
    public class PluIdDto : IDeepCloneable<PluIdDto>
    {
        /// <summary>
        /// Plu Code.
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// Stock name.
        /// </summary>
        public string StockName { get; set; }


        /// <summary>
        /// Convert data into <see cref="Models.PluId"/> object.
        /// </summary>
        /// <returns>The object.</returns>
        public Models.PluId ToModel()
        {
            // The model identifies a plu by code together with stock name, so both are always
            // passed.
            return new Models.PluId(Code, StockName);
        }

        /// <summary>
        /// PluId is passed by value, so there is no null check; a null StockName is copied as is.
        /// </summary>
        public static PluIdDto Create(Models.PluId pluId)
        {
            return new PluIdDto()
            {
                Code = pluId.Code,
                StockName = pluId.StockName,
            };
        }


        /// <inheritdoc/>
        public PluIdDto DeepClone()
        {
            // Both members are a value type and an immutable string, so copying them gives a full
            // deep clone.
            return new PluIdDto()
            {
                Code = Code,
                StockName = StockName,
            };
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

    }
}
