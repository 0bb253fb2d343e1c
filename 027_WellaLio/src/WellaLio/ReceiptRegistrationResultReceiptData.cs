namespace WellaLio;

/// <summary>
/// Represents <see cref="GarleLiaReceiptId"/> of registered receipt.
/// </summary>
/// <remarks>
/// An instance of the <see cref="ReceiptRegistrationResultReceiptData"/> class expresses an information about <see cref="GarleLiaReceiptId"/> of registered receipt.
/// </remarks>
public sealed class ReceiptRegistrationResultReceiptData
{
    #region Fields

    /// <summary>
    /// Read-only after construction. The Id property returns it unchanged.
    /// </summary>
    readonly GarleLiaReceiptId m_Id;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ReceiptRegistrationResultReceiptData"/> class with id of the registered receipt.
    /// </summary>
    /// <param name="id">The <see cref="GarleLiaReceiptId"/> object representing the database unique identifier of the registered receipt.</param>
    public ReceiptRegistrationResultReceiptData(GarleLiaReceiptId id)
    {
        // The id is stored as passed. No check is made on its value.
        m_Id = id;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets <see cref="GarleLiaReceiptId"/> of registered receipt.
    /// </summary>
    /// <value>
    /// An <see cref="GarleLiaReceiptId"/> object representing the database unique identifier of the registered receipt.
    /// </value>
    /// <seealso cref="GarleLiaReceiptId"/>
    public GarleLiaReceiptId Id => m_Id;

    #endregion
}
