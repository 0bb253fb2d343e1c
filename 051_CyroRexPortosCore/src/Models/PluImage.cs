using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
	/// <summary>
	/// An image of a product: its URL and alternative text.
	/// </summary>
	public sealed class PluImage : IPluImage, IDeepCloneable<PluImage>
	{
		public string Url { get; set; }

		public string Alt { get; set; }

		public PluImage DeepClone()
		{
			return new PluImage { Url = Url, Alt = Alt };
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
	}
}
