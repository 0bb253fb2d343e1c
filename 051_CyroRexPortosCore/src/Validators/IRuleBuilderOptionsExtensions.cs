/*
 * Adds fluent rule-builder methods that attach this project's custom property validators for types
 * such as Coordinates, Price, UnitPrice, Quantity and some string and byte fields. Each method
 * builds a new property validator on every call and hands it to SetValidator, so a rule reads as
 * RuleFor(x => x.Prop).NonZeroQuantity(). Overloads on IRuleBuilderInitial start a chain right
 * after RuleFor. Those on IRuleBuilderOptions follow an earlier rule, as in NotNull().UnitPrice().
 */
using FluentValidation;
using CyroRex.Math;
using CyroRex.Portos.Core.Models;
using System.Collections.Generic;

namespace CyroRex.Portos.Core.Validators
{
    /// <summary>
    /// A method can only be used at the builder stage it extends. A name with only an
    /// IRuleBuilderInitial overload, such as DiscountRate or IntegerQuantity, cannot follow another
    /// rule in the same chain.
    /// </summary>
    public static class IRuleBuilderOptionsExtensions
    {
        /// <summary>
        /// Both Coordinates overloads attach the same validator type and differ only in the builder
        /// stage they extend.
        /// </summary>
        public static IRuleBuilderOptions<T, Coordinates> Coordinates<T>(this IRuleBuilderInitial<T, Coordinates> self)
        {
            return self.SetValidator(new CoordinatesPropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, Coordinates> Coordinates<T>(this IRuleBuilderOptions<T, Coordinates> self)
        {
            return self.SetValidator(new CoordinatesPropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, DiscountRate> DiscountRate<T>(this IRuleBuilderInitial<T, DiscountRate> self)
        {
            return self.SetValidator(new DiscountRatePropertyValidator<T>());
        }
        
        public static IRuleBuilderOptions<T, ForeignPrice> NonZeroForeignPrice<T>(this IRuleBuilderInitial<T, ForeignPrice> self)
        {
            return self.SetValidator(new NonZeroForeignPricePropertyValidator<T>());
        }

        /// <summary>
        /// Extends rules on a nullable GeoCoordinates property; there is no overload for the plain
        /// type.
        /// </summary>
        public static IRuleBuilderOptions<T, GeoCoordinates?> GeoCoordinates<T>(this IRuleBuilderInitial<T, GeoCoordinates?> self)
        {
            return self.SetValidator(new GeoCoordinatesPropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, MeasureQuantity> PositiveNonZeroMeasureQuantity<T>(this IRuleBuilderInitial<T, MeasureQuantity> self)
        {
            return self.SetValidator(new PositiveNonZeroMeasureQuantityPropertyValidator<T>());
        }

        /// <summary>
        /// Price has one overload here for the options stage and one below for the initial stage;
        /// both add a PricePropertyValidator.
        /// </summary>
        public static IRuleBuilderOptions<T, Price> Price<T>(this IRuleBuilderOptions<T, Price> self)
        {
            return self.SetValidator(new PricePropertyValidator<T>());
        }

        /// <summary>
        /// Unlike its neighbours, NonZeroPrice extends the base IRuleBuilder and returns nothing.
        /// It can therefore be called at either stage, but it must end the chain: no WithMessage or
        /// When can follow it.
        /// </summary>
        public static void NonZeroPrice<T>(this IRuleBuilder<T, Price> self)
        {
            self.SetValidator(new NonZeroPricePropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, Price> Price<T>(this IRuleBuilderInitial<T, Price> self)
        {
            return self.SetValidator(new PricePropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, Price> PositiveOrZeroPrice<T>(this IRuleBuilderInitial<T, Price> self)
        {
            return self.SetValidator(new PositiveOrZeroPricePropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, Price> PositiveOrZeroPrice<T>(this IRuleBuilderOptions<T, Price> self)
        {
            return self.SetValidator(new PositiveOrZeroPricePropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, Price> NegativeOrZeroPrice<T>(this IRuleBuilderInitial<T, Price> self)
        {
            return self.SetValidator(new NegativeOrZeroPricePropertyValidator<T>());
        }

        /// <summary>
        /// The UnitPrice overloads differ by type as well as stage. The initial-stage one takes a
        /// nullable UnitPrice; the options-stage one takes a plain UnitPrice, which is what
        /// PluPriceHistoryItemValidator uses after NotNull.
        /// </summary>
        public static IRuleBuilderOptions<T, UnitPrice?> UnitPrice<T>(this IRuleBuilderInitial<T, UnitPrice?> self)
        {
            return self.SetValidator(new UnitPricePropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, UnitPrice> UnitPrice<T>(this IRuleBuilderOptions<T, UnitPrice> self)
        {
            return self.SetValidator(new UnitPricePropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, UnitPrice> PositiveOrZeroUnitPrice<T>(this IRuleBuilderOptions<T, UnitPrice> self)
        {
            return self.SetValidator(new PositiveOrZeroUnitPricePropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, UnitPrice> PositiveOrZeroUnitPrice<T>(this IRuleBuilderInitial<T, UnitPrice> self)
        {
            return self.SetValidator(new PositiveOrZeroUnitPricePropertyValidator<T>());
        }

        /// <summary>
        /// This initial-stage overload covers a nullable UnitPrice and builds the same validator
        /// type as the plain-type overloads.
        /// </summary>
        public static IRuleBuilderOptions<T, UnitPrice?> PositiveOrZeroUnitPrice<T>(this IRuleBuilderInitial<T, UnitPrice?> self)
        {
            return self.SetValidator(new PositiveOrZeroUnitPricePropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, UnitPrice> NegativeOrZeroUnitPrice<T>(this IRuleBuilderInitial<T, UnitPrice> self)
        {
            return self.SetValidator(new NegativeOrZeroUnitPricePropertyValidator<T>());
        }

        /// <summary>
        /// The Quantity methods exist only for the initial stage; PluReceiptItemValidator calls
        /// NonZeroQuantity directly after RuleFor.
        /// </summary>
        public static IRuleBuilderOptions<T, Quantity> IntegerQuantity<T>(this IRuleBuilderInitial<T, Quantity> self)
        {
            return self.SetValidator(new IntegerQuantityPropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, Quantity> NonZeroQuantity<T>(this IRuleBuilderInitial<T, Quantity> self)
        {
            return self.SetValidator(new NonZeroQuantityPropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, Quantity> PositiveOrZeroQuantity<T>(this IRuleBuilderInitial<T, Quantity> self)
        {
            return self.SetValidator(new PositiveOrZeroQuantityPropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, Quantity> NegativeOrZeroQuantity<T>(this IRuleBuilderInitial<T, Quantity> self)
        {
            return self.SetValidator(new NegativeOrZeroQuantityPropertyValidator<T>());
        }

        /// <summary>
        /// Of the string methods, only AsEnvName also has an options-stage overload.
        /// </summary>
        public static IRuleBuilderOptions<T, string> AsRgbColor<T>(this IRuleBuilderInitial<T, string> self)
        {
            return self.SetValidator(new RGBColorPropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, string> AsEnvName<T>(this IRuleBuilderInitial<T, string> self)
        {
            return self.SetValidator(new EnvNamePropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, string> AsEnvName<T>(this IRuleBuilderOptions<T, string> self)
        {
            return self.SetValidator(new EnvNamePropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, string> AsUnit<T>(this IRuleBuilderInitial<T, string> self)
        {
            return self.SetValidator(new UnitPropertyValidator<T>());
        }

        public static IRuleBuilderOptions<T, byte> AsPaymentTypeNumber<T>(this IRuleBuilderInitial<T, byte> self)
        {
            return self.SetValidator(new PaymentTypeNumberPropertyValidator<T>());
        }

        /// <summary>
        /// TProperty may be any string sequence. The optional comparer, null by default, is passed
        /// unchanged to the validator's constructor.
        /// </summary>
        public static IRuleBuilderOptions<T, TProperty> ContainsUniqueElements<T, TProperty>(this IRuleBuilderInitial<T, TProperty> self, IEqualityComparer<string> elementsComparer = null)
            where TProperty : IEnumerable<string>
        {
            return self.SetValidator(new UniqueElementsCollectionPropertyValidator<T, TProperty>(elementsComparer));
        }
    }
}
