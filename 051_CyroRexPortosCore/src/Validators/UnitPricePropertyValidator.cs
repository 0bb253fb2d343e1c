/*
 * Unit price validator whose amount check accepts every value, so only the base class's currency
 * label check can fail it. Its message is fixed English text.
 */
namespace CyroRex.Portos.Core.Validators
{
	public class UnitPricePropertyValidator<T> : UnitPricePropertyValidatorBase<T>
	{
		protected override bool IsAmountValid(decimal amount)
		{
			return true;
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return "Invalid unit price.";
		}

		public override string Name { get; } = $"UnitPricePropertyValidator<{typeof(T)}>";
	}
}
