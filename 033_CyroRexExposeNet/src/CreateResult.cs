/*
 * Wraps a saved model as an insert when created is true and as an update otherwise.
 */
using CyroRex.Solari.Ddd.Application.Contracts;

namespace CyroRex.Expose.Net;

public class CreateResult<T> : SaveResult<T>
{
	public CreateResult(T model, bool created) : base(model, created ? Solari.Ddd.Application.Contracts.SaveActionResult.Insert : Solari.Ddd.Application.Contracts.SaveActionResult.Update)
	{
	}
}
