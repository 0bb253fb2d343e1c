/*
 * Converts a quantity and its unit between MeasureQuantity and a DTO that holds the unit as its
 * enum name, and can deep-clone the DTO.
 */
using CyroRex.Data;
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Core.DTOs
{
    public class MeasureQuantityDto : IDeepCloneable<MeasureQuantityDto>
    {
        public decimal Amount { get; set; }
        public string Unit { get; set; }

        public MeasureQuantity ToModel()
        {
            return new MeasureQuantity
            {
                Amount = this.Amount,
                Unit = (MeasureUnit)Enum.Parse(typeof(MeasureUnit), this.Unit, ignoreCase: true)
            };
        }

        public static MeasureQuantityDto Create(MeasureQuantity model)
        {
            return new MeasureQuantityDto
            {
                Amount = model.Amount,
                Unit = model.Unit.ToString()
            };
        }

        public MeasureQuantityDto DeepClone()
        {
            return new MeasureQuantityDto
            {
                Amount = this.Amount,
                Unit = this.Unit,
            };
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
