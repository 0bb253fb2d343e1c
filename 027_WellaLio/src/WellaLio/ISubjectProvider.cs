namespace WellaLio;

/// <summary>
///   A service providing <see cref="Subject"/> instances.
/// </summary>
public interface ISubjectProvider
{
  /// <summary>
  ///   Gets all instances of <see cref="Subject"/>.
  /// </summary>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  ///   Task results contain a collection of <see cref="Subject"/> instances.
  /// </returns>
  Task<IReadOnlyCollection<Subject>> GetAllAsync(CancellationToken cancellationToken);

  /// <summary>
  ///   Gets the instance of <see cref="Subject"/> for a specified cash register code.
  /// </summary>
  /// <param name="cashRegisterCode">The cash register code.</param>
  /// <param name="cancellationToken">The cancellation token.</param>
  /// <returns>
  ///   Task results contain the <see cref="Subject"/> instance for the specified cash register code.
  /// </returns>
  Task<Subject> GetAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);
}
