/*
 * Declares a module that depends on ExposeDomainSharedModule, plus a result type pairing a saved
 * model with whether the save created it.
 */
using CyroRex.Solari.Modularity;

namespace CyroRex.Expose.Net.Licensing;

[DependsOn(typeof(ExposeDomainSharedModule))]
public class ExposeApplicationContractsModule : SolariModule
{
}

public abstract class SaveResult
{
	public SaveResult(object model, bool created)
	{
		Model = model;
		Created = created;
	}

	public object Model { get; }

	public bool Created { get; }

	/// <summary>
	/// Always the negation of Created, so each result is exactly one of the two.
	/// </summary>
	public bool Updated => !Created;

	public static SaveResult<T> Create<T>(T model) => new(model, created: true);

	public static SaveResult<T> Update<T>(T model) => new(model, created: false);
}
