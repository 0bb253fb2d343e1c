using WellaLio.Core.Data;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;

namespace WellaLio;

/// <summary>
/// Represents a state change of a connection to a <see cref="IRecordRepository"/>.
/// </summary>
/// <remarks>
/// Represent a state change of a connection to a <see cref="IRecordRepository"/>.
/// </remarks>
public sealed class RecordRepositoryConnectionStateChange
{
    #region Fields

    /// <summary>
    /// Both states are fixed at construction. The instance describes one transition and never
    /// changes.
    /// </summary>
    readonly RecordRepositoryConnectionState m_NewState;
    readonly RecordRepositoryConnectionState m_OldState;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RecordRepositoryConnectionStateChange"/> class based on values passed as parameters.
    /// </summary>
    /// <param name="oldState"><see cref="RecordRepositoryConnectionState"/> before.</param>
    /// <param name="newState"><see cref="RecordRepositoryConnectionState"/> after.</param>
    public RecordRepositoryConnectionStateChange(RecordRepositoryConnectionState newState, RecordRepositoryConnectionState oldState)
    {
        // The constructor takes the new state first and the old state second. Callers passing
        // arguments by position must keep that order, or the two properties come back swapped.
        m_NewState = newState;
        m_OldState = oldState;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets <see cref="RecordRepositoryConnectionState"/> after.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="RecordRepositoryConnectionState"/> of a new state.
    /// </value>
    /// <seealso cref="RecordRepositoryConnectionState"/>
    public RecordRepositoryConnectionState NewState => m_NewState;

    /// <summary>
    /// Gets <see cref="RecordRepositoryConnectionState"/> before.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="RecordRepositoryConnectionState"/> of an old state.
    /// </value>
    /// <seealso cref="RecordRepositoryConnectionState"/>
    public RecordRepositoryConnectionState OldState => m_OldState;

    #endregion
}
