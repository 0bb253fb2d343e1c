using WellaLio.Infrastructure.Printing.Configuration;

namespace EscPosRendering
{
	/// <summary>
	///   Contains QR code options.
	/// </summary>
	internal class QrCodeSettings : IDeepCloneable<QrCodeSettings>, IDeepCloneable
	{
		#region Constructors

		public QrCodeSettings(EscPosQrCodeMode mode, bool enableMargin)
		{
			// Immutable after construction. EnableMargin also controls the margin around barcodes.
			Mode = mode;
			EnableMargin = enableMargin;
		}

		#endregion Constructors

		/// <summary>
		///   The QR code printing mode.
		/// </summary>
		public EscPosQrCodeMode Mode { get; }

		/// <summary>
		/// A value indicating whether there should be margin around the QR code when printing.
		/// </summary>
		public bool EnableMargin { get; }

		/// <inheritdoc />
		public QrCodeSettings DeepClone()
		{
			return new QrCodeSettings(Mode, EnableMargin);
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
	}
}
