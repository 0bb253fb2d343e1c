/*
 * Carries a quantity with its unit as text and converts it to and from MeasureQuantity, where the
 * unit is a MeasureUnit enum.
 */
using System;
using CyroRex.Data;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class MeasureQuantityDto : IDeepCloneable<MeasureQuantityDto>, IDeepCloneable
    {
        public decimal Amount { get; set; }

        public string Unit { get; set; }

        public MeasureQuantity ToModel()
        {
            // Unit is parsed case-insensitively, so any casing of a MeasureUnit name works. A null
            // Unit throws ArgumentNullException, and an unknown name throws ArgumentException.
            return new MeasureQuantity
            {
                Amount = Amount,
                Unit = (MeasureUnit)Enum.Parse(typeof(MeasureUnit), Unit, true),
            };
        }

        public static MeasureQuantityDto Create(MeasureQuantity model)
        {
            // ToString writes the enum name, which ToModel can parse back.
            return new MeasureQuantityDto
            {
                Amount = model.Amount,
                Unit = model.Unit.ToString(),
            };
        }

        public MeasureQuantityDto DeepClone()
        {
            return new MeasureQuantityDto
            {
                Amount = Amount,
                Unit = Unit,
            };
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
