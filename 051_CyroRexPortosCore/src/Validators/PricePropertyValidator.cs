/*
 * Price validator whose amount check accepts every value, so a Price fails only on the base
 * class's currency label check. Its message is fixed English text.
 */
namespace CyroRex.Portos.Core.Validators
{
	public class PricePropertyValidator<T> : PricePropertyValidatorBase<T>
	{
		protected override bool IsAmountValid(decimal amount)
		{
			return true;
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return "Invalid price.";
		}

		public override string Name { get; } = $"PricePropertyValidator<{typeof(T)}>";
	}
}
