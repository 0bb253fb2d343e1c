/*
 * One warning from a batch, optionally tied to a row number, along with its stage.
 */
namespace CyroRex.Portos.Link.Business.Models
{
	public interface IBatchResultWarning
	{
		public long? RowNumber { get; }
		public string Message { get; }
		public string StageName { get; }
	}
}
