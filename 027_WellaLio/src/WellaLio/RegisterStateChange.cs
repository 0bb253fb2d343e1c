using WellaLio.Core.Data;
namespace WellaLio;

/// <summary>
///   Represents a change of <see cref="Register.State" />.
/// </summary>
public sealed class RegisterStateChange
{
    /// <summary>
    /// Any pair of states is accepted, including equal ones.
    /// </summary>
    private readonly RegisterState newState;
    private readonly RegisterState oldState;

    /// <summary>
    ///   Initializes a new instance.
    /// </summary>
    /// 
    /// <param name="newState">
    ///   <see cref="NewState" />.
    /// </param>
    /// 
    /// <param name="oldState">
    ///   <see cref="OldState" />.
    /// </param>
    public RegisterStateChange(RegisterState newState, RegisterState oldState)
    {
        // The new state comes first in the parameter list. Both parameters are RegisterState, so
        // swapped arguments still compile.
        this.newState = newState;
        this.oldState = oldState;
    }

    /// <summary>
    ///   Gets a new state.
    /// </summary>
    public RegisterState NewState => newState;

    /// <summary>
    ///   Gets an old state.
    /// </summary>
    public RegisterState OldState => oldState;
}
