using System;
using WellaLio.Core.Data;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;

namespace WellaLio;

/// <summary>
/// Represents the result of <see cref="ReceiptRegistrationRequest"/> sent to the garleLia system.
/// </summary>
/// <remarks>
/// Instances of the <see cref="ReceiptRegistrationResult"/> class represent receipt registration result returned from the
/// garleLia systems.
/// </remarks>
public sealed class ReceiptRegistrationResult : RegistrationResult
{
    #region Fields

    /// <summary>
    /// Set once in the constructor and never null after it. The ReceiptData property returns this
    /// exact instance.
    /// </summary>
    readonly ReceiptRegistrationResultReceiptData m_ReceiptData;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ReceiptRegistrationResult"/> class from passed parameter.
    /// </summary>
    /// <param name="header">A <see cref="RegistrationResultHeader"/> object representing the header of the result.</param>
    /// <param name="warning">A <see cref="RegistrationResultWarning"/> object representing a warning (if any) that occurred. Optional.</param>
    /// <param name="data">A <see cref="ReceiptRegistrationResultReceiptData"/> object representing the database identifier of registered receipt.</param>
    /// <exception cref="ArgumentNullException">A passed parameter specifying data is null.</exception>
    public ReceiptRegistrationResult(RegistrationResultHeader header, RegistrationResultWarning? warning, ReceiptRegistrationResultReceiptData data)
        : base(header, warning)
    {
        // Header and warning are handled by the base class. A null data throws here, so
        // ReceiptData never returns null.
        m_ReceiptData = data ?? throw new ArgumentNullException(nameof(data));
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets data object returned by the garleLia system.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="ReceiptRegistrationResultReceiptData"/> class.
    /// </value>
    public ReceiptRegistrationResultReceiptData ReceiptData => m_ReceiptData;

    #endregion
}
