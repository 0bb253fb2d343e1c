using WellaLio.Core.Printing.Models;

namespace EscPosRendering
{
	/// <summary>
	///   Contains logo options.
	/// </summary>
	internal class LogoSettings : IDeepCloneable<LogoSettings>, IDeepCloneable
	{
		/// <summary>
		///   Initializes a new instance of the <see cref="LogoSettings" /> class.
		/// </summary>
		/// <param name="canPrintLogo">A value indicating whether logo printing is enabled.</param>
		/// <param name="memoryAddress">The logo memory address on printer.</param>
		/// <param name="size">The size.</param>
		public LogoSettings(bool canPrintLogo, byte memoryAddress, LogoSize size)
		{
			// Immutable after construction. Overrides create a new instance instead.
			PrintLogo = canPrintLogo;
			LogoMemoryAddress = memoryAddress;
			LogoSize = size;
		}

		/// <summary>
		///   A value indicating whether logo printing is enabled.
		/// </summary>
		public bool PrintLogo { get; }

		/// <summary>
		///   The logo memory address on printer.
		/// </summary>
		public byte LogoMemoryAddress { get; }

		/// <summary>
		///   The size.
		/// </summary>
		public LogoSize LogoSize { get; }

		/// <inheritdoc />
		public LogoSettings DeepClone()
		{
			// All members are value types, so the clone is fully independent.
			return new LogoSettings(PrintLogo, LogoMemoryAddress, LogoSize);
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
	}
}
